using System;
using System.Globalization;
using ReportingConfig.Calendar;
using Xunit;

namespace ReportGenerator.Tests
{
    public class CalendarParserTests
    {
        private static DateTime D(string s) => DateTime.Parse(s, CultureInfo.InvariantCulture);

        [Theory]
        [InlineData(CalendarItemCode.Yesterday, "2024-02-13", "2024-02-13")]
        [InlineData(CalendarItemCode.LastWeek, "2024-02-05", "2024-02-11")]
        [InlineData(CalendarItemCode.LastWorkingWeek, "2024-02-05", "2024-02-09")]
        [InlineData(CalendarItemCode.NextWeek, "2024-02-19", "2024-02-25")]
        [InlineData(CalendarItemCode.CurrentMonth, "2024-02-01", "2024-02-29")]
        [InlineData(CalendarItemCode.LastQuarter, "2023-10-01", "2023-12-31")]
        [InlineData(CalendarItemCode.LastYear, "2023-01-01", "2023-12-31")]
        public void Ranges_RunFromTheFirstDayToTheEndOfTheirLastDay(CalendarItemCode code, string first, string last)
        {
            CalendarParser.LoadCalendar(D("2024-02-14 15:30"));

            Assert.Equal(D(first), CalendarParser.GetFirstDay(code));
            Assert.Equal(D(last).AddDays(1).AddTicks(-1), CalendarParser.CalculateLastDay(code));
        }

        [Theory]
        [InlineData("2024-02-18", CalendarItemCode.FirstDayOfCurrentWeek, "2024-02-12")]
        [InlineData("2024-03-31", CalendarItemCode.LastDayOfLastMonth, "2024-02-29")]
        [InlineData("2024-01-31", CalendarItemCode.LastDayOfNextMonth, "2024-02-29")]
        [InlineData("2024-11-15", CalendarItemCode.LastDayOfNextQuarter, "2025-03-31")]
        [InlineData("2024-11-15", CalendarItemCode.FirstDayOfLastQuarter, "2024-07-01")]
        public void FirstAndLastDays(string seed, CalendarItemCode code, string expected)
        {
            CalendarParser.LoadCalendar(D(seed));

            Assert.Equal(D(expected), CalendarParser.GetFirstDay(code));
        }
    }
}

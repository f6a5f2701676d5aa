/*
 * Builds a table of reference dates around one seed day and works out where each named period
 * ends. LoadCalendar clears and refills the shared static CalendarParameters dictionary using the
 * week, month and quarter helpers, which read the culture held in _culture for the first day of
 * the week. GetFirstDay then reads a stored date back, and CalculateLastDay adds the span that
 * GetRange picks and steps back one tick. Dates are computed only at load time, so SetCulture must
 * run before LoadCalendar for a new week start to reach the stored dates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Gurock.SmartInspect;

namespace ReportingConfig.Calendar
{
    public class CalendarParser
    {
        /// <summary>
        /// Supplies the first day of the week, the week rule and the calendar to StartOfWeek and
        /// GetCalendarWeek; starts as de-DE, where weeks begin on Monday.
        /// </summary>
        private static CultureInfo _culture;
        /// <summary>
        /// Filled only by LoadCalendar. Single-day codes map to that day at midnight, and the
        /// period codes from CurrentWeek on map to the first day of their period.
        /// </summary>
        public static readonly Dictionary<CalendarItemCode, DateTime> CalendarParameters;

        static CalendarParser()
        {
            _culture = CultureInfo.GetCultureInfo("de-DE");
            CalendarParameters = new Dictionary<CalendarItemCode, DateTime>();
        }

        public static void SetCulture(CultureInfo culture)
        {
            _culture = culture;
        }

        /// <summary>
        /// An unknown culture name makes GetCultureInfo throw before the assignment, so the
        /// previous culture stays in place.
        /// </summary>
        public static void SetCulture(string culture)
        {
            _culture = CultureInfo.GetCultureInfo(culture);
        }

        /// <summary>
        /// Returns the last tick of the period that starts at the stored date for rangeCode, usable
        /// as an inclusive upper bound. For example, CurrentMonth stored as day 1 at midnight gives
        /// day 1 of the next month minus one tick, which is 23:59:59.9999999 on the month's last
        /// day. A code with no entry starts from default(DateTime).
        /// </summary>
        public static DateTime CalculateLastDay(CalendarItemCode rangeCode)
        {
            var firstDay = GetFirstDay(rangeCode);
            var firstDayTo = firstDay;
            var range = GetRange(rangeCode);
            var rcode = (int) rangeCode;
            switch (range)
            {
                case "DayInHours":
                    firstDayTo = firstDay.AddDays(1);
                    break;
                case "WeekInDays":
                    // Working-week codes (44 to 46) span five days and the other week codes seven.
                    // The test depends on the numeric enum values, not on declaration order.
                    firstDayTo = (rcode >= (int)CalendarItemCode.CurrentWorkingWeek && rcode <= (int)CalendarItemCode.NextWorkingWeek) ? firstDay.AddDays(5) : firstDay.AddDays(7);
                    break;
                case "MonthInDays":
                    firstDayTo = firstDay.AddMonths(1);
                    break;
                case "YearInMonths":
                    // Quarter codes (47 and 48) span three months, and the year codes (41 to 43)
                    // span a full year.
                    firstDayTo = (rcode >= (int) CalendarItemCode.CurrentQuarter && rcode <= (int) CalendarItemCode.LastQuarter)
                                         ? firstDay.AddMonths(3)
                                         : firstDay.AddYears(1);
                    break;
            }
            // Subtracting one tick from the exclusive end keeps the result inside the period. For
            // example, a Today start gives 23:59:59.9999999 of the same day.
            return firstDayTo.Subtract(new TimeSpan(1));

        }

        /// <summary>
        /// Maps a code to the span name that CalculateLastDay switches on, so the strings must
        /// match its case labels exactly. Every code not listed, including Today and all FirstDayOf
        /// and LastDayOf codes, counts as a single day.
        /// </summary>
        public static string GetRange(CalendarItemCode code)
        {
            switch (code)
            {
                case CalendarItemCode.CurrentWeek:
                case CalendarItemCode.LastWeek:
                case CalendarItemCode.CurrentWorkingWeek:
                case CalendarItemCode.LastWorkingWeek:
                case CalendarItemCode.NextWeek:
                case CalendarItemCode.NextWorkingWeek:
                    return "WeekInDays";
                case CalendarItemCode.CurrentMonth:
                case CalendarItemCode.LastMonth:
                case CalendarItemCode.NextMonth:
                    return "MonthInDays";
                case CalendarItemCode.CurrentYear:
                case CalendarItemCode.LastYear:
                case CalendarItemCode.NextYear:
                case CalendarItemCode.CurrentQuarter:
                case CalendarItemCode.LastQuarter:
                    return "YearInMonths";
            }
            return "DayInHours";
        }


        /// <summary>
        /// Steps back to the culture's first day of the week and drops the time of day. With Monday
        /// first and a Sunday input, diff is 0 − 1 = −1, which wraps to 6, so the result is six
        /// days earlier; a Monday input gives diff 0 and returns the same day.
        /// </summary>
        public static DateTime StartOfWeek(DateTime dt)
        {
            var fdow = _culture.DateTimeFormat.FirstDayOfWeek;
            int diff = (int) dt.DayOfWeek - (int) fdow;
            if (diff < 0) diff += 7;
            return dt.AddDays((-1*diff)).Date;
        }

        public static DateTime EndOfWeek(DateTime dt)
        {
            // Returns the last day of the same week at midnight, not its last tick.
            return StartOfWeek(dt).AddDays(6);
        }

        public static DateTime StartOfMonth(DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, 1);
        }

        /// <summary>
        /// Moving one month ahead before building day 1 rolls December into January of the next
        /// year, so a December input still ends on the year's last day. A February input gives day
        /// 1 of March minus one day.
        /// </summary>
        public static DateTime EndOfMonth(DateTime dt)
        {
            var month = dt.AddMonths(1);
            return new DateTime(month.Year, month.Month, 1).AddDays(-1);
        }

        /// <summary>
        /// Maps the month to the first month of its quarter (1, 4, 7 or 10) on day 1 of the same
        /// year, with no time of day. For example, month 8 gives month 7.
        /// </summary>
        public static DateTime StartOfQuarter(DateTime dt)
        {
            DateTime startOfQuarter = dt;
            var somonth = StartOfMonth(dt);
            switch (somonth.Month)
            {
                case 1:
                case 2:
                case 3:
                    startOfQuarter = new DateTime(dt.Year, 1, 1);
                    break;
                case 4:
                case 5:
                case 6:
                    startOfQuarter = new DateTime(dt.Year, 4, 1);
                    break;
                case 7:
                case 8:
                case 9:
                    startOfQuarter = new DateTime(dt.Year, 7, 1);
                    break;
                case 10:
                case 11:
                case 12:
                    startOfQuarter = new DateTime(dt.Year, 10, 1);
                    break;
            }
            return startOfQuarter;
        }

        public static DateTime EndOfQuarter(DateTime dt)
        {
            // Adds three months to the quarter start and steps back one day. A start in month 10
            // gives day 1 of the next year minus one day, which is the last day of the year.
            return StartOfQuarter(dt).AddMonths(3).AddDays(-1);
        }

        /// <summary>
        /// Under the first-four-day rule, Monday to Wednesday move three days forward to Thursday
        /// to Saturday before GetWeekOfYear is asked, which stays in the same week when weeks start
        /// on Monday. Late-December days that belong to the next year's first week then get week 1
        /// instead of 53. Other rules pass the date through unchanged.
        /// </summary>
        public static int GetCalendarWeek(DateTime dt)
        {
            if (_culture.DateTimeFormat.CalendarWeekRule == CalendarWeekRule.FirstFourDayWeek)
            {
                DayOfWeek day = _culture.Calendar.GetDayOfWeek(dt);
                if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday) 
                    dt = dt.AddDays(3);
            }
            return _culture.Calendar.GetWeekOfYear(dt, _culture.DateTimeFormat.CalendarWeekRule, _culture.DateTimeFormat.FirstDayOfWeek);
        }

        /// <summary>
        /// Rebuilds every entry from one seed; a null seed means today.
        /// </summary>
        public static void LoadCalendar(DateTime? seedDate)
        {
            SiAuto.Main.EnterMethod(Level.Debug, "LoadCalendar");
            // Dictionary.Add throws on a key that already exists, so the table must be emptied
            // before each reload.
            CalendarParameters.Clear();
            var seed = seedDate ?? DateTime.Now.Date;
            // Rebuilding from year, month and day drops any time of day from a caller's seed, so
            // every derived date falls at midnight.
            seed = new DateTime(seed.Year, seed.Month, seed.Day);
            CalendarParameters.Add(CalendarItemCode.Custom, seed);
            CalendarParameters.Add(CalendarItemCode.Today, seed);
            CalendarParameters.Add(CalendarItemCode.Yesterday, seed.AddDays(-1));
            CalendarParameters.Add(CalendarItemCode.Tomorrow, seed.AddDays(1));

            var currentWeekStart = StartOfWeek(seed);
            var currentWeekEnd = EndOfWeek(seed);
            CalendarParameters.Add(CalendarItemCode.FirstDayOfCurrentWeek, currentWeekStart);
            CalendarParameters.Add(CalendarItemCode.LastDayOfCurrentWeek, currentWeekEnd);
            CalendarParameters.Add(CalendarItemCode.FirstDayOfLastWeek, currentWeekStart.AddDays(-7));
            CalendarParameters.Add(CalendarItemCode.LastDayOfLastWeek, currentWeekEnd.AddDays(-7));
            CalendarParameters.Add(CalendarItemCode.FirstDayOfNextWeek, currentWeekStart.AddDays(7));
            CalendarParameters.Add(CalendarItemCode.LastDayOfNextWeek, currentWeekEnd.AddDays(7));

            // The working week is the first five days of the culture's week: Monday to Friday
            // under de-DE, but Sunday to Thursday for a culture whose week starts on Sunday.
            var currentWorkingWeekStart = currentWeekStart;
            var currentWorkingWeekEnd = currentWorkingWeekStart.AddDays(4);
            CalendarParameters.Add(CalendarItemCode.FirstDayOfCurrentWorkingWeek, currentWorkingWeekStart);
            CalendarParameters.Add(CalendarItemCode.LastDayOfCurrentWorkingWeek, currentWorkingWeekEnd);
            CalendarParameters.Add(CalendarItemCode.FirstDayOfLastWorkingWeek, currentWorkingWeekStart.AddDays(-7));
            CalendarParameters.Add(CalendarItemCode.LastDayOfLastWorkingWeek, currentWorkingWeekEnd.AddDays(-7));
            CalendarParameters.Add(CalendarItemCode.FirstDayOfNextWorkingWeek, currentWorkingWeekStart.AddDays(7));
            CalendarParameters.Add(CalendarItemCode.LastDayOfNextWorkingWeek, currentWorkingWeekEnd.AddDays(7));

            var currentMonthStart = StartOfMonth(seed);
            var currentMonthEnd = EndOfMonth(seed);
            CalendarParameters.Add(CalendarItemCode.FirstDayOfCurrentMonth, currentMonthStart);
            CalendarParameters.Add(CalendarItemCode.LastDayOfCurrentMonth, currentMonthEnd);
            CalendarParameters.Add(CalendarItemCode.FirstDayOfLastMonth, currentMonthStart.AddMonths(-1));
            // The day before this month's start is last month's last day, which avoids
            // month-length arithmetic. Likewise, start plus two months minus one day is the end of
            // next month.
            CalendarParameters.Add(CalendarItemCode.LastDayOfLastMonth, currentMonthStart.AddDays(-1));
            CalendarParameters.Add(CalendarItemCode.FirstDayOfNextMonth, currentMonthStart.AddMonths(1));
            CalendarParameters.Add(CalendarItemCode.LastDayOfNextMonth, currentMonthStart.AddMonths(2).AddDays(-1));

            var currentQuarterStart = StartOfQuarter(seed);
            var currentQuarterEnd = EndOfQuarter(seed);
            CalendarParameters.Add(CalendarItemCode.FirstDayOfCurrentQuarter, currentQuarterStart);
            CalendarParameters.Add(CalendarItemCode.LastDayOfCurrentQuarter, currentQuarterEnd);
            // Neighbouring quarters are whole-month shifts from the current quarter start. For
            // example, a start in month 1 gives month 10 of the previous year for the last
            // quarter.
            CalendarParameters.Add(CalendarItemCode.FirstDayOfLastQuarter, currentQuarterStart.AddMonths(-3));
            CalendarParameters.Add(CalendarItemCode.LastDayOfLastQuarter, currentQuarterStart.AddDays(-1));
            CalendarParameters.Add(CalendarItemCode.FirstDayOfNextQuarter, currentQuarterStart.AddMonths(3));
            CalendarParameters.Add(CalendarItemCode.LastDayOfNextQuarter, currentQuarterStart.AddMonths(6).AddDays(-1));

            var currentYearStart = new DateTime(seed.Year, 1, 1);
            var currentYearEnd = new DateTime(seed.Year, 12, 31);
            CalendarParameters.Add(CalendarItemCode.FirstDayOfCurrentYear, currentYearStart);
            CalendarParameters.Add(CalendarItemCode.LastDayOfCurrentYear, currentYearEnd);
            CalendarParameters.Add(CalendarItemCode.FirstDayOfLastYear, currentYearStart.AddYears(-1));
            CalendarParameters.Add(CalendarItemCode.LastDayOfLastYear, currentYearEnd.AddYears(-1));
            CalendarParameters.Add(CalendarItemCode.FirstDayOfNextYear, currentYearStart.AddYears(1));
            CalendarParameters.Add(CalendarItemCode.LastDayOfNextYear, currentYearEnd.AddYears(1));

            // Period codes store only their start date, and CalculateLastDay supplies the end from
            // the span that GetRange picks.
            CalendarParameters.Add(CalendarItemCode.CurrentWeek, currentWeekStart);
            CalendarParameters.Add(CalendarItemCode.LastWeek, currentWeekStart.AddDays(-7));
            CalendarParameters.Add(CalendarItemCode.NextWeek, currentWeekStart.AddDays(7));

            CalendarParameters.Add(CalendarItemCode.CurrentWorkingWeek, currentWorkingWeekStart);
            CalendarParameters.Add(CalendarItemCode.LastWorkingWeek, currentWorkingWeekStart.AddDays(-7));
            CalendarParameters.Add(CalendarItemCode.NextWorkingWeek, currentWorkingWeekStart.AddDays(7));

            CalendarParameters.Add(CalendarItemCode.CurrentMonth, currentMonthStart);
            CalendarParameters.Add(CalendarItemCode.LastMonth, currentMonthStart.AddMonths(-1));
            CalendarParameters.Add(CalendarItemCode.NextMonth, currentMonthStart.AddMonths(1));

            CalendarParameters.Add(CalendarItemCode.CurrentQuarter, currentQuarterStart);
            CalendarParameters.Add(CalendarItemCode.LastQuarter, currentQuarterStart.AddMonths(-3));

            CalendarParameters.Add(CalendarItemCode.CurrentYear, currentYearStart);
            CalendarParameters.Add(CalendarItemCode.LastYear, currentYearStart.AddYears(-1));
            CalendarParameters.Add(CalendarItemCode.NextYear, currentYearStart.AddYears(1));
            SiAuto.Main.LeaveMethod(Level.Debug, "LoadCalendar");
        }

        /// <summary>
        /// When the code is missing, for instance before LoadCalendar has run, TryGetValue leaves
        /// result at default(DateTime), the minimum date, and no exception is thrown.
        /// </summary>
        public static DateTime GetFirstDay(CalendarItemCode code)
        {
            DateTime result;
            CalendarParameters.TryGetValue(code, out result);
            return result;
        }
    }

    /// <summary>
    /// Keys of CalendarParameters, whose values are not in declaration order: the working-week
    /// block is 44 to 46 and the quarter block is 47 and 48. CalculateLastDay compares these
    /// numeric ranges, so renumbering changes period lengths.
    /// </summary>
    public enum CalendarItemCode
    {
        Custom = 0,

        Today = 1,
        Yesterday = 2,
        Tomorrow = 3,

        FirstDayOfCurrentWeek = 4,
        LastDayOfCurrentWeek = 5,
        FirstDayOfLastWeek = 6,
        LastDayOfLastWeek = 7,
        FirstDayOfNextWeek = 8,
        LastDayOfNextWeek = 9,

        FirstDayOfCurrentWorkingWeek = 10,
        LastDayOfCurrentWorkingWeek = 11,
        FirstDayOfLastWorkingWeek = 12,
        LastDayOfLastWorkingWeek = 13,
        FirstDayOfNextWorkingWeek = 14,
        LastDayOfNextWorkingWeek = 15,

        FirstDayOfCurrentMonth = 16,
        LastDayOfCurrentMonth = 17,
        FirstDayOfLastMonth = 18,
        LastDayOfLastMonth = 19,
        FirstDayOfNextMonth = 20,
        LastDayOfNextMonth = 21,

        FirstDayOfCurrentQuarter = 22,
        LastDayOfCurrentQuarter = 23,
        FirstDayOfLastQuarter = 24,
        LastDayOfLastQuarter = 25,
        FirstDayOfNextQuarter = 26,
        LastDayOfNextQuarter = 27,

        FirstDayOfCurrentYear = 28,
        LastDayOfCurrentYear = 29,
        FirstDayOfLastYear = 30,
        LastDayOfLastYear = 31,
        FirstDayOfNextYear = 32,
        LastDayOfNextYear = 33,

        CurrentWeek = 34,
        LastWeek = 35,
        NextWeek = 36,

        CurrentWorkingWeek = 44,
        LastWorkingWeek = 45,
        NextWorkingWeek = 46,

        CurrentMonth = 38,
        LastMonth = 39,
        NextMonth = 40,

        CurrentQuarter = 47,
        LastQuarter = 48,

        CurrentYear = 41,
        LastYear = 42,
        NextYear = 43

    }
}

/*
 * Holds a calendar entry, built either as a custom entry from an optional seed date or from a code
 * whose first day CalendarParser supplies.
 */
using System;

namespace ReportingConfig.Calendar
{
    public class CalendarItem
    {
        public CalendarItem(DateTime? seedDate)
        {
            Value = string.Empty;
            Code = CalendarItemCode.Custom;
            // A null seed falls back to the current local date and time, not midnight.
            FirstDay = seedDate ?? DateTime.Now;
        }

        public CalendarItem(string value, CalendarItemCode code)
        {
            Value = value;
            Code = code;
            FirstDay = CalendarParser.GetFirstDay(code);
        }

        public string Value { get; set; }
        public CalendarItemCode Code { get; set; }
        public DateTime FirstDay { get; set; }
    }
}

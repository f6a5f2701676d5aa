/*
 * Gives a boolean for a WPF binding using the same rule as the visibility converter: a
 * CalendarItem whose code is TIME or DATERANGE yields true, and anything else, including null or
 * other types, yields false.
 */
using System;
using System.Windows;
using System.Windows.Data;
using ReportingConfig.Calendar;
using Gurock.SmartInspect;

namespace ReportingConfig.UI.Converters
{
    public class CalenderToEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            SiAuto.Main.EnterMethod("CalenderToEnabledConverter::Convert");

            if (value != null && value is CalendarItem)
            {
                CalendarItem item = (CalendarItem)value;
                SiAuto.Main.LogValue("Selected Interval", item.Code);

                // The SmartInspect scope is closed before branching so that both returns leave it
                // closed.
                SiAuto.Main.LeaveMethod("CalenderToEnabledConverter::Convert");

                if (item.Code == CalendarItemCode.TIME || item.Code == CalendarItemCode.DATERANGE)
                    return true;
                return false;
            }

            SiAuto.Main.LeaveMethod("CalenderToEnabledConverter::Convert");
            return false;
        }

        /// <summary>
        /// ConvertBack always throws, so this converter only works in one-way bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Maps a bound CalendarItem to a visibility string for a WPF binding. It returns "Visible" only
 * when the item's code is TIME or DATERANGE, and "Collapsed" for any other code. It logs method
 * entry, the item's code and method exit through SmartInspect.
 */
using System;
using System.Windows;
using System.Windows.Data;
using ReportingConfig.Calendar;
using Gurock.SmartInspect;

namespace ReportingConfig.UI.Converters
{
    class CalendarToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            SiAuto.Main.EnterMethod("CalendarToVisibilityConverter::Convert");

            if (value != null && value is CalendarItem)
            {
                CalendarItem item = (CalendarItem)value;
                SiAuto.Main.LogValue("Selected Interval", item.Code);

                // Leaving the log scope before the code test means each path closes EnterMethod
                // exactly once; a null or non-CalendarItem value falls through to the final
                // Collapsed return.
                SiAuto.Main.LeaveMethod("CalendarToVisibilityConverter::Convert");
                
                if(item.Code == CalendarItemCode.TIME || item.Code == CalendarItemCode.DATERANGE)
                    return "Visible";
                return "Collapsed";
            }

            SiAuto.Main.LeaveMethod("CalendarToVisibilityConverter::Convert");
            return "Collapsed";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

using System;
using System.Windows.Data;

namespace ReportingConfig.UI.Converters
{
    /// <summary>
    /// Shows a boolean as one of two texts (CommonResources/Converters.xaml sets them).
    /// </summary>
    public class BooleanToStringConverter : IValueConverter
    {
        public string TrueValue { get; set; }
        public string FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is bool && (bool)value ? TrueValue : FalseValue;
        }

        /// <summary>
        /// This converter is meant for one-way bindings only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

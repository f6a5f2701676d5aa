// Stand-in for Xceed.Wpf.Toolkit.BusyIndicator (Extended WPF Toolkit, not served by any registry).
// MainWindow.xaml places it around the report list (xmlns http://schemas.xceed.com/wpf/xaml/toolkit):
// it shows its content and, while IsBusy is true, disables the content and lays BusyContent over it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class BusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
            "IsBusy", typeof(bool), typeof(BusyIndicator), new PropertyMetadata(false));

        public static readonly DependencyProperty BusyContentProperty = DependencyProperty.Register(
            "BusyContent", typeof(object), typeof(BusyIndicator), new PropertyMetadata("Please wait..."));

        public BusyIndicator()
        {
            var self = new RelativeSource(RelativeSourceMode.TemplatedParent);

            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetBinding(IsEnabledProperty,
                new Binding("IsBusy") { RelativeSource = self, Converter = new NotConverter() });

            var busyText = new FrameworkElementFactory(typeof(ContentPresenter));
            busyText.SetBinding(ContentPresenter.ContentProperty, new Binding("BusyContent") { RelativeSource = self });
            busyText.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            busyText.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);

            var overlay = new FrameworkElementFactory(typeof(Border));
            overlay.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF)));
            overlay.SetBinding(VisibilityProperty,
                new Binding("IsBusy") { RelativeSource = self, Converter = new BooleanToVisibilityConverter() });
            overlay.AppendChild(busyText);

            var grid = new FrameworkElementFactory(typeof(Grid));
            grid.AppendChild(content);
            grid.AppendChild(overlay);

            Template = new ControlTemplate(typeof(BusyIndicator)) { VisualTree = grid };
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public object BusyContent
        {
            get { return GetValue(BusyContentProperty); }
            set { SetValue(BusyContentProperty, value); }
        }

        private sealed class NotConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return !(value is bool && (bool)value);
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return !(value is bool && (bool)value);
            }
        }
    }
}

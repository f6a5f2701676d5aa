using System.Windows;
using ReportingConfig.UI.ViewModels;

namespace ReportingConfig.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for CallerFilterView.xaml: adds a caller filter (CallerFilterViewModel).
    /// </summary>
    public partial class CallerFilterView : Window
    {
        public CallerFilterView()
        {
            InitializeComponent();
            DataContext = ((ViewModelLocator)Application.Current.Resources["Locator"]).CallerFilterVM;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

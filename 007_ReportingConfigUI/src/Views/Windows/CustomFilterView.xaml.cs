using System.Windows;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels;
using ReportingConfig.UI.ViewModels.Windows;

namespace ReportingConfig.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for CustomFilterView.xaml: adds a custom filter, or with CustomFilterEditArgs
    /// renames the filter given (CustomFilterViewModel).
    /// </summary>
    public partial class CustomFilterView : Window
    {
        public CustomFilterView()
        {
            InitializeComponent();
            DataContext = ((ViewModelLocator)Application.Current.Resources["Locator"]).CustomFilterVM;
        }

        public CustomFilterView(CustomFilterEditArgs args)
            : this()
        {
            var viewModel = (CustomFilterViewModel)DataContext;
            viewModel.Id = args.Id;
            viewModel.Name = args.Name;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

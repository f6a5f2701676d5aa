using System.Windows;
using ReportingConfig.UI.ViewModels;

namespace ReportingConfig.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for ProjectFilterView.xaml: adds a project filter (ProjectFilterViewModel).
    /// </summary>
    public partial class ProjectFilterView : Window
    {
        public ProjectFilterView()
        {
            InitializeComponent();
            DataContext = ((ViewModelLocator)Application.Current.Resources["Locator"]).ProjectFilterVM;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

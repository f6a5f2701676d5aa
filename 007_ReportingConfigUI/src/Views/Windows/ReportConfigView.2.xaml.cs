/*
 * Dialog whose Update and Cancel buttons both do nothing but close the window.
 */
using System.Windows;

namespace ReportingConfig.UI.Views.Windows
{
    public partial class ReportConfigView : Window
    {
        public ReportConfigView()
        {
            InitializeComponent();
        }

        private void BtnUpdate_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

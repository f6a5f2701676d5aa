/*
 * Single-column dialog: the Add and Cancel buttons both only close the window, and Connect has an
 * empty body.
 */
using System.Windows;

namespace ReportingConfig.UI.Views.Windows
{
    public partial class ReportColumnView : Window
    {
        public ReportColumnView()
        {
            InitializeComponent();
        }

        public void Connect(int connectionId, object target)
        { }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

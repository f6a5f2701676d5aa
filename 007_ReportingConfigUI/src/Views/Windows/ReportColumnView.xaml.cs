/*
 * Code-behind for a dialog whose Add and Cancel buttons both only close it, and whose Connect
 * method is empty.
 */
using System.Windows;

namespace ReportingConfig.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for ReportColumnView.xaml
    /// </summary>
    public partial class ReportColumnView : Window
    {
        public ReportColumnView()
        {
            InitializeComponent();
        }

        public void Connect(int connectionId, object target)
        {
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Add closes exactly like Cancel and sets no DialogResult, so ShowDialog returns false
            // either way.
            Close();
        }
    }
}

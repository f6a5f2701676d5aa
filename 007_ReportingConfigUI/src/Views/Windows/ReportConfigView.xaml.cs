/*
 * Code-behind for a window whose Update and Cancel buttons both close it without further action in
 * this class.
 */
using System.Windows;
using System.Windows.Controls;

namespace ReportingConfig.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for ReportConfigView.xaml
    /// </summary>
    public partial class ReportConfigView : Window
    {
        public ReportConfigView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Update sets no DialogResult, so a caller of ShowDialog cannot tell it apart from Cancel.
        /// </summary>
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

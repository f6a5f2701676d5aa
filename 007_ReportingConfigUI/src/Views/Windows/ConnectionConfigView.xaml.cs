/*
 * Code-behind for a window based on BaseWindow, whose close button simply closes it.
 */
using ReportingConfig.UI.HelpClasses;
using System.Windows;
using System.Windows.Controls;

namespace ReportingConfig.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for ConnectionConfigView.xaml
    /// </summary>
    public partial class ConnectionConfigView : BaseWindow
    {
        public ConnectionConfigView()
        {
            InitializeComponent();
        }

        public void Connect(int connectionId, object target)
        {

        }
        /// <summary>
        /// Closes the window without saving anything itself.
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


    }
}

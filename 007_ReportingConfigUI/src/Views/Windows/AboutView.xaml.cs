/*
 * Code-behind for a modal about window: OK closes it, and a clicked hyperlink opens its address
 * outside the application.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace ReportingConfig.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : Window
    {
        public AboutView()
        {
            InitializeComponent();
        }

        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// See https://developer.xamarin.com/recipes/cross-platform/xamarin-forms/hyperlinks/#opening
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Starts the link's absolute URI as a process, so the shell opens it with the system's
            // default handler.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            // Stops WPF from also trying to navigate inside the window.
            e.Handled = true;
        }
    }
}

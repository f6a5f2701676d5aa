/*
 * Shows a plain OK/Cancel dialog whose answer reaches the caller as the return value of
 * ShowDialog, through DialogResult.
 */
using Gurock.SmartInspect;
using ReportingConfig.UI.Enums;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.ViewModels.Windows;
using ReportingConfig.UI.Views.Windows;
using static Gurock.SmartInspect.SiAuto;

namespace ReportingConfig.UI.Views.Windows
{
    #region

    using System.Windows;


    #endregion

    /// <summary>
    /// Interaction logic for FirstConfigDialogView.xaml
    /// </summary>
    public partial class FirstConfigDialogView : Window
    {
        #region Constructors and Destructors

        public FirstConfigDialogView()
        {
            Main.LogMessage("ReportConfig::FirstConfigDialogView:Constructor");
            this.InitializeComponent();
        }

        #endregion

        #region Methods

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult already closes a window opened with ShowDialog. On a window
            // shown any other way, WPF throws an InvalidOperationException here.
            this.DialogResult = false;
            this.Close();
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

    
        #endregion
    }
}

/*
 * Shows a progress dialog over the window that hosts this control while its view model reports
 * work in progress. The view model comes from the application's "Locator" resource, and its
 * WorkStarted and WorkEnded events open and close the dialog.
 */
using System;
using System.Windows;
using ReportingConfig.UI.HelpClasses;

namespace ReportingConfig.UI.Views.UserControls
{
    /// <summary>
    /// Interaction logic for DataProtectionDeleteView
    /// </summary>
    public partial class DataProtectionDeleteView : BaseListView
    {
        /// <summary>
        /// Set by WorkStarted and handed back to CloseProgressDialog by WorkEnded, so it holds the
        /// most recently shown dialog.
        /// </summary>
        public WpfComponentsvaldaNo.ProgressDialog.ProgressDialogvaldaNo ProgressDialog { get; set; }

        public DataProtectionDeleteView()
        {
            InitializeComponent();

            ViewModel = ((ViewModels.ViewModelLocator)Application.Current.Resources["Locator"]).DataProtectionDeleteVM;
            ViewModel.WorkStarted += WorkStarted;
            ViewModel.WorkEnded += WorkEnded;
        }

        /// <summary>
        /// The cast requires the hosting window to be a BaseWindow.
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            ((BaseWindow) Window.GetWindow(this)).Close();
        }

        public virtual void WorkEnded(object sender, EventArgs e)
        {
            WpfComponentsvaldaNo.ProgressDialog.ViewService.CloseProgressDialog(Window.GetWindow(this), ProgressDialog);
        }

        public virtual void WorkStarted(object sender, EventArgs e)
        {
            // The dialog is shown over this control's window and is driven by the view model's
            // ProgressDialogVm.
            ProgressDialog = WpfComponentsvaldaNo.ProgressDialog.ViewService.ShowProgressDialog(
            Window.GetWindow(this), ViewModel.ProgressDialogVm, true);
        }
    }
}

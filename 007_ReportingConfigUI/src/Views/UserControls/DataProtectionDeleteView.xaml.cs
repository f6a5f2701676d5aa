/*
 * Shows the data-protection delete list in a user control that takes its view model from the
 * application-wide locator. It turns the view model's work events into a modal progress dialog:
 * WorkStarted opens the dialog and keeps it in ProgressDialog, and WorkEnded closes that same
 * instance. The two events are therefore expected in that order.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.ViewModels;
using ReportingConfig.UI.ViewModels.DataProtectionVms;
using System.Windows.Forms;
using WpfComponentsvaldaNo.ProgressDialog;
using ReportingConfig.UI.Properties;

namespace ReportingConfig.UI.Views.UserControls
{
    /// <summary>
    /// Interaction logic for DataProtectionDeleteView.xaml
    /// </summary>
    public partial class DataProtectionDeleteView : BaseListView
    {
        /// <summary>
        /// Holds the dialog opened by WorkStarted until WorkEnded closes it, and stays unset before
        /// the first WorkStarted.
        /// </summary>
        public ProgressDialogvaldaNo ProgressDialog { get; set; }

        public DataProtectionDeleteView()
        {
            InitializeComponent();
            ViewModel = ((ViewModelLocator)System.Windows.Application.Current.Resources["Locator"]).DataProtectionDeleteVM;
            ViewModel.WorkStarted += WorkStarted;
            ViewModel.WorkEnded += WorkEnded;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            var view = (BaseWindow)Window.GetWindow(this);
            view.Close();
        }

        public virtual void WorkEnded(object sender, EventArgs e)
        {
            var window = Window.GetWindow(this);
            ViewService.CloseProgressDialog(window, ProgressDialog);
        }

        public virtual void WorkStarted(object sender, EventArgs e)
        {
            ProgressDialog = ViewService.ShowProgressDialog(Window.GetWindow(this), ViewModel.ProgressDialogVm, true);
        }
    }
}

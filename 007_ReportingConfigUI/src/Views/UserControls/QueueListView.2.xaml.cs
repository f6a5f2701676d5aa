/*
 * Ties the queue view model's WorkStarted and WorkEnded events to showing and closing a progress
 * dialog owned by the window that contains this control. ProgressDialog carries the dialog from
 * the start handler to the end handler.
 */
using System;
using System.Windows;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.ViewModels;
using ReportingConfig.UI.ViewModels.UserControls;
using WpfComponentsvaldaNo.ProgressDialog;
using ProgressDialog = WpfComponentsvaldaNo.ProgressDialog.ProgressDialogvaldaNo;

namespace ReportingConfig.UI.Views.UserControls
{
    /// <summary>
    /// Interaction logic for QueueListView.xaml
    /// </summary>
    public partial class QueueListView
    {
        public ProgressDialog ProgressDialog { get; set; }

        public QueueListView()
        {
            InitializeComponent();
            ViewModel = ((ViewModelLocator)Application.Current.Resources[@"Locator"]).QueuesVM;
            ViewModel.WorkStarted += WorkStarted;
            ViewModel.WorkEnded += WorkEnded;
        }

        public virtual void WorkEnded(object sender, EventArgs e)
        {
            // Window.GetWindow returns null while the control is not inside a window, so the owner
            // passed here can be null.
            ViewService.CloseProgressDialog(Window.GetWindow(this), ProgressDialog);
        }

        public virtual void WorkStarted(object sender, EventArgs e)
        {
            ProgressDialog = ViewService.ShowProgressDialog(Window.GetWindow(this), ViewModel.ProgressDialogVm, true);
        }
    }
}

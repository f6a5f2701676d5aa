/*
 * Code-behind for the queue list. It connects QueuesVM's WorkStarted and WorkEnded events to a
 * progress dialog. The handlers are virtual so a subclass can change how the dialog is shown or
 * closed. The ProgressDialog property carries the open dialog from the start handler to the end
 * handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.ViewModels;
using WpfComponentsvaldaNo.ProgressDialog;
using ViewService = WpfComponentsvaldaNo.ProgressDialog.ViewService;

namespace ReportingConfig.UI.Views.UserControls
{
    /// <summary>
    ///   Interaction logic for QueueListView.xaml
    /// </summary>
    public partial class QueueListView : BaseListView
    {
        public ProgressDialogvaldaNo ProgressDialog { get; set; }

        public QueueListView()
        {
            InitializeComponent();

            // Subscribing here, after the view model is assigned, means events raised before
            // construction finishes are not seen by this view.
            ViewModel = ((ViewModelLocator)Application.Current.Resources["Locator"]).QueuesVM;
            ViewModel.WorkStarted += WorkStarted;
            ViewModel.WorkEnded += WorkEnded;
        }

        public virtual void WorkEnded(object sender, EventArgs e)
        {
            var window = Window.GetWindow(this);
            // The window is looked up again rather than cached, so it reflects wherever the
            // control is hosted when work ends.
            ViewService.CloseProgressDialog(window, ProgressDialog);
        }

        public virtual void WorkStarted(object sender, EventArgs e)
        {
            var window = Window.GetWindow(this);
            ProgressDialog =
                ViewService.ShowProgressDialog(window, ViewModel.ProgressDialogVm, true);
        }
    }
}

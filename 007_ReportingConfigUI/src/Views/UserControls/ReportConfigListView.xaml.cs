/*
 * Code-behind for a list view that takes its view model from the app-wide locator resource and
 * runs the view model's LoadedCommand on load. While the view model reports work, it shows a
 * progress dialog over the hosting window. WorkStarted stores the dialog and WorkEnded closes that
 * stored one, so each start should precede its end.
 */
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.ViewModels;
using ReportingConfig.UI.ViewModels.UserControls;
using System;
using System.Windows;
using System.Windows.Controls;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.Views.UserControls
{
    /// <summary>
    /// Interaction logic for ReportConfigListView.xaml
    /// </summary>
    public partial class ReportConfigListView : BaseListView
    {
        /// <summary>
        /// Null until the first WorkStarted runs.
        /// </summary>
        public ProgressDialogvaldaNo ProgressDialog { get; set; }

        public ReportConfigListView()
        {
            InitializeComponent();
            ViewModel = ((ViewModelLocator)Application.Current.Resources["Locator"]).ReportConfigsVM;
            ViewModel.WorkStarted += WorkStarted;
            ViewModel.WorkEnded += WorkEnded;
        }

        private void ReportConfigListView_OnLoaded(object sender, RoutedEventArgs e)
        {
            ((ReportConfigListViewModel) DataContext).LoadedCommand.Execute(null);
        }

        public virtual void WorkEnded(object sender, EventArgs e)
        {
            Window window = Window.GetWindow(this);
            ViewService.CloseProgressDialog(window, ProgressDialog);
        }

        public virtual void WorkStarted(object sender, EventArgs e)
        {
            // Replaces any dialog already held, so only the latest one gets closed.
            ProgressDialog = ViewService.ShowProgressDialog(Window.GetWindow(this), ViewModel.ProgressDialogVm, true);
        }
    }
}

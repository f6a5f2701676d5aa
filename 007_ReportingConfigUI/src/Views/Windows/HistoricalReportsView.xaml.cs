/*
 * Shows historical report task and run lists for its view model. The window forwards the view
 * model's WorkStarted and WorkEnded events to its own handlers until it is closed. It resets list
 * sorting whenever a HistoricalReportsArgs message arrives. It also listens for report-generator
 * requests only while it is the active window.
 */
using System.Windows.Controls.Primitives;
using ReportingConfig.UI.HelpClasses;

namespace ReportingConfig.UI.Views.Windows
{
    #region

    using System.Windows;

    using GalaSoft.MvvmLight.Messaging;

    using ReportingConfig.ModelsAndContracts;
    using ReportingConfig.UI.MessengerArgs;
    using ReportingConfig.UI.ViewModels.Windows;
    using System.Windows.Controls;

    #endregion

    /// <summary>
    /// Interaction logic for HistoricalReportsView.xaml
    /// </summary>
    public partial class HistoricalReportsView : BaseWindow
    {
        #region Constructors and Destructors

        public HistoricalReportsView()
        {
            this.InitializeComponent();
            // The hard cast requires the XAML to supply a HistoricalReportsViewModel as
            // DataContext. OnClosed later unsubscribes from this same instance.
            ViewModel = (HistoricalReportsViewModel)this.DataContext;
            ViewModel.WorkStarted += this.WorkStarted;
            ViewModel.WorkEnded += this.WorkEnded;
            Messenger.Default.Register<HistoricalReportsArgs>(this, this.OnHistoricalReports);
        }

        /// <summary>The on activated.</summary>
        /// <param name="e">The e.</param>
        protected override void OnActivated(System.EventArgs e)
        {
            // Message from VM to view for opening specific report generator
            Messenger.Default.Register<AskForReportGeneratorArgs>(this, this.AskForReportGenerator);
        }

        /// <summary>The on deactivated.</summary>
        /// <param name="e">The e.</param>
        protected override void OnDeactivated(System.EventArgs e)
        {
            // Registration follows activation, so only an active window opens generator dialogs.
            // Opening the modal generator deactivates this window, which unregisters it until it
            // is activated again.
            Messenger.Default.Unregister<AskForReportGeneratorArgs>(this);
        }

        private void AskForReportGenerator(AskForReportGeneratorArgs args)
        {
            // The request message goes to the dialog's constructor. Setting Owner ties the dialog
            // to this window, and ShowDialog blocks until the dialog is closed.
            NorderiaReportGeneatorView wrtpReportGeneratorView = new NorderiaReportGeneatorView(args) { Owner = this };
            wrtpReportGeneratorView.ShowDialog();
        }
        #endregion

        #region IComponentConnector Members
        public void Connect(int connectionId, object target)
        {
        }

        private void OnHistoricalReports(HistoricalReportsArgs obj)
        {
            // Both lists lose their sort state so that newly loaded data appears in its original
            // order.
            this.ClearSortProfile(this.TasksListView);
            this.ClearSortProfile(this.RunsListView);
        }

        #endregion

        #region Methods

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        protected override void OnClosed(System.EventArgs e)
        {
            // The view model's events hold references to this window through these handlers, so
            // they are removed once the window has closed.
            ViewModel.WorkStarted -= this.WorkStarted;
            ViewModel.WorkEnded -= this.WorkEnded;
            base.OnClosed(e);
        }
        #endregion
    }
}

/*
 * Runs the report-generation window and routes its view model's events and Messenger requests to
 * modal dialogs. The constructor takes the view model from DataContext, subscribes to its work
 * events, and shows either the data-protection panel or the task list. It also registers four
 * message handlers, and OnClosed removes all of these subscriptions. Trigger requests reuse the
 * TredDialog. It is filled with an existing trigger or with a new time trigger at the end of the
 * selected calendar period, and an OK result is sent back as a message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.Windows;
using ReportingConfig.UI.Wrappers;
using Microsoft.Win32.TaskScheduler;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.Calendar;

namespace ReportingConfig.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for ReportGenerationView.xaml
    /// </summary>
    public partial class ReportGenerationView : BaseWindow
    {
        public ReportGenerationView()
        {
            InitializeComponent();
            // The cast throws unless the DataContext set up by InitializeComponent is a
            // ReportGenerationViewModel.
            ViewModel = (ReportGenerationViewModel)DataContext;
            ViewModel.WorkStarted += WorkStarted;
            ViewModel.WorkEnded += WorkEnded;
            // Data-protection reports (their types name Employee, Customer or Retention, as
            // ReportingService tells them apart) have one task, edited in their own panel.
            var reportType = ((ReportGenerationViewModel)ViewModel).ReportType;
            // Contains is case-sensitive, and a null ReportType throws here.
            var isDataProtection = reportType.Contains("Employee") || reportType.Contains("Customer") || reportType.Contains("Retention");
            DataProtectionPanel.Visibility = isDataProtection ? Visibility.Visible : Visibility.Collapsed;
            TaskPanel.Visibility = TasksListView.Visibility = isDataProtection ? Visibility.Collapsed : Visibility.Visible;
            Messenger.Default.Register<TaskSchedulerShowArgs>(this, OnTaskSchedulerShow);
            Messenger.Default.Register<TaskSchedulerEditArgs>(this, OnTaskSchedulerEdit);
            Messenger.Default.Register<AskForNorderiaUserCredentialsArgs>(this, OnAskForNorderiaUserCredentials);
            Messenger.Default.Register<AskForReportGeneratorArgs>(this, AskForReportGenerator);
        }

        private void AskForReportGenerator(AskForReportGeneratorArgs args)
        {
            var win = new NorderiaReportGeneatorView(args) { Owner = this };
            win.ShowDialog();
        }

        /// <summary>
        /// Unhooking the view-model events and every Messenger registration stops a closed window
        /// from still reacting to later events or messages.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            ViewModel.WorkStarted -= WorkStarted;
            ViewModel.WorkEnded -= WorkEnded;
            Messenger.Default.Unregister(this);
            base.OnClosed(e);
        }

        private void OnAskForNorderiaUserCredentials(AskForNorderiaUserCredentialsArgs args)
        {
            var win = new NorderiaCredentialsView(args) { Owner = this };
            win.ShowDialog();
        }

        /// <summary>
        /// Edits a copy taken from the wrapped trigger's original. On OK, the old wrapper and a new
        /// wrapper around the edited trigger are sent together with the task name.
        /// </summary>
        private void OnTaskSchedulerEdit(TaskSchedulerEditArgs trigger)
        {
            TredDialog.Trigger = trigger.Trigger.GetOriginal();
            TredDialog.Text = RcLocalization.Trigger_Edit_Title;
            TredDialog.ShowDialog();
            // The result is compared with the Windows Forms DialogResult because TredDialog
            // reports its outcome through that enum.
            if (TredDialog.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                Messenger.Default.Send(new TriggerChangedArgs { TaskName = trigger.TaskName, OldTrigger = trigger.Trigger, NewTrigger = new UI.Wrappers.Trigger(TredDialog.Trigger) });
            }
        }

        private void OnTaskSchedulerShow(TaskSchedulerShowArgs task)
        {
            #region define trigger type
            var now = DateTime.Today;
            // DayOfWeek counts Sunday as 0, so firstToSunday is the number of days until the
            // coming Sunday, and lastToSunday is the days until the Friday before it. Example: on
            // a Wednesday (3) they are 4 and 2. On a Sunday they are 7 and 5, pointing into the
            // following week.
            int firstToSunday = (1 - (int)DateTime.Today.DayOfWeek) + 6;
            int lastToSunday = firstToSunday - 2;

            switch (task.SelectedCalendarValue.Code)
            {
                case CalendarItemCode.Yesterday:
                    now = now.AddDays(-1);
                    break;
                case CalendarItemCode.CurrentWeek:
                    now = now.AddDays(firstToSunday); // end date
                    break;
                case CalendarItemCode.LastWeek:
                    now = now.AddDays(firstToSunday - 7); // end date
                    break;
                case CalendarItemCode.CurrentWorkingWeek:
                    now = now.AddDays(lastToSunday); // end date
                    break;
                case CalendarItemCode.LastWorkingWeek:
                    now = now.AddDays(lastToSunday - 7); // end date
                    break;
                case CalendarItemCode.CurrentMonth:
                    // The first of next month minus one day gives the last day of the current
                    // month.
                    var dtAuxMonth1 = new DateTime(now.Year, now.Month, 1);
                    dtAuxMonth1 = dtAuxMonth1.AddMonths(1);
                    now = dtAuxMonth1.AddDays(-1); // end date
                    break;
                case CalendarItemCode.LastMonth:
                    // The day before the first of this month is the last day of the previous
                    // month.
                    var dtAuxMonth2 = new DateTime(now.Year, now.Month, 1);
                    now = dtAuxMonth2.AddDays(-1); // end date
                    break;
                case CalendarItemCode.CurrentYear:
                    var dtAuxYear1 = new DateTime(now.Year, 1, 1);
                    dtAuxYear1 = dtAuxYear1.AddYears(1);
                    now = dtAuxYear1.AddDays(-1); // end date
                    break;
                case CalendarItemCode.LastYear:
                    // The day before January 1 of this year is the last day of the previous year.
                    var dtAuxYear2 = new DateTime(now.Year, 1, 1);
                    now = dtAuxYear2.AddDays(-1); // end date
                    break;
                case CalendarItemCode.Today:
                    break;
            }

            // Adding a day and subtracting a second moves the chosen end date to its last second.
            // For example, LastMonth becomes the last day of the previous month at 23:59:59.
            var dtAux = now.AddDays(1);
            now = dtAux.AddSeconds(-1);
            #endregion

            // The new trigger is a TimeTrigger built from the computed end moment of the selected
            // period.
            TredDialog.Trigger = new TimeTrigger(now);
            TredDialog.Text = RcLocalization.Trigger_New_Title;
            TredDialog.ShowDialog();
            if (TredDialog.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // Only an OK result publishes the new trigger for the named task; Cancel sends
                // nothing.
                Messenger.Default.Send(new NewTriggerAddedArgs { TaskName = task.TaskName, NewTrigger = new UI.Wrappers.Trigger(TredDialog.Trigger) });
            }
        }

        #region events handlers
        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion


        #region IConnector Members

        public void Connect(int connectionId, object target)
        { }

        #endregion
    }
}

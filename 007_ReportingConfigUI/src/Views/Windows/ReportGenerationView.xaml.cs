/*
 * Code-behind for the report generation window. It takes its ReportGenerationViewModel from the
 * DataContext that the XAML has set and answers messenger requests by opening dialogs. Show and
 * edit messages for the task scheduler open the shared TredDialog trigger editor, and when the
 * user confirms with OK the result goes back over the messenger as a new-trigger or
 * trigger-changed message. Report generator requests open a modal NorderiaReportGeneatorView owned
 * by this window. The constructor's view-model events and messenger registrations are removed in
 * OnClosed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.TaskScheduler;
using ReportingConfig.Calendar;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.Windows;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.UI.Wrappers;
using Trigger = ReportingConfig.UI.Wrappers.Trigger;

namespace ReportingConfig.UI.Views.Windows
{
    /// <summary>
    ///     Interaction logic for ReportGenerationView.xaml
    /// </summary>
    public partial class ReportGenerationView
    {
        public ReportGenerationView()
        {
            InitializeComponent();

            // If InitializeComponent leaves DataContext null, ViewModel is null and the next line
            // throws; any other type makes the cast throw.
            ViewModel = (ReportGenerationViewModel)DataContext;
            ViewModel.WorkStarted += WorkStarted;
            ViewModel.WorkEnded += WorkEnded;
            Messenger.Default.Register<TaskSchedulerShowArgs>(this, OnTaskSchedulerShow);
            Messenger.Default.Register<TaskSchedulerEditArgs>(this, OnTaskSchedulerEdit);
            Messenger.Default.Register<AskForReportGeneratorArgs>(this, AskForReportGenerator);
        }

        private void AskForReportGenerator(AskForReportGeneratorArgs args)
        {
            var reportGeneratorView = new NorderiaReportGeneatorView(args) { Owner = this };
            reportGeneratorView.ShowDialog();
        }

        public void Connect(int connectionId, object target)
        {
        }

        protected override void OnClosed(EventArgs e)
        {
            // Detaching from the view model's events means the view model no longer holds this
            // closed window through its handlers.
            ViewModel.WorkStarted -= WorkStarted;
            ViewModel.WorkEnded -= WorkEnded;
            // Unregister(this) removes every registration whose recipient is this window, which
            // covers all three made in the constructor.
            Messenger.Default.Unregister(this);
            base.OnClosed(e);
        }

        private void OnTaskSchedulerEdit(TaskSchedulerEditArgs trigger)
        {
            // The dialog edits the unwrapped trigger, while OldTrigger in the sent message keeps
            // the wrapper that came with the edit request.
            TredDialog.Trigger = trigger.Trigger.GetOriginal();
            TredDialog.Text = RcLocalization.Trigger_Edit_Title;
            TredDialog.ShowDialog();
            // TredDialog reports through the Windows Forms DialogResult enum, so only OK sends a
            // message; cancelling sends nothing.
            if (TredDialog.DialogResult == System.Windows.Forms.DialogResult.OK)
                Messenger.Default.Send(new TriggerChangedArgs
                {
                    TaskName = trigger.TaskName,
                    OldTrigger = trigger.Trigger,
                    NewTrigger = new Trigger(TredDialog.Trigger)
                });
        }

        private void OnTaskSchedulerShow(TaskSchedulerShowArgs task)
        {
            var endDate = DateTime.Today;
            var shift = 1;
            // With shift 1 this offset is 7 minus the DayOfWeek number, where Sunday is 0; on a
            // Wednesday it is 7 - 3 = 4, which lands on that week's Sunday.
            var dayOfWeek = shift - (int)DateTime.Today.DayOfWeek + 6; // +6 in adddays leads to Sunday of the week
            // On a Wednesday this is 2, the Friday of the same week; the Last cases subtract 7 to
            // move the end back one week.
            var lastWorkingDayOffset = dayOfWeek - 2; // subtract an offset for the weekend to get the last working day
            // Each case sets only the end date of the period, and that date becomes the default
            // moment of the trigger.
            switch (task.SelectedCalendarValue.Code)
            {
                case CalendarItemCode.Yesterday:
                    endDate = endDate.AddDays(-1);
                    break;
                case CalendarItemCode.CurrentWeek:
                    endDate = endDate.AddDays(dayOfWeek);
                    break;
                case CalendarItemCode.LastWeek:
                    endDate = endDate.AddDays(dayOfWeek - 7);
                    break;
                case CalendarItemCode.CurrentWorkingWeek:
                    endDate = endDate.AddDays(lastWorkingDayOffset);
                    break;
                case CalendarItemCode.LastWorkingWeek:
                    endDate = endDate.AddDays(lastWorkingDayOffset - 7);
                    break;
                case CalendarItemCode.CurrentMonth:
                    var cm = new DateTime(endDate.Year, endDate.Month, 1);
                    cm = cm.AddMonths(1);
                    endDate = cm.AddDays(-1); //last day of current month
                    break;
                case CalendarItemCode.LastMonth:
                    var lm = new DateTime(endDate.Year, endDate.Month, 1);
                    // The first day of this month minus one day, so on 15 March this gives the
                    // last day of February.
                    endDate = lm.AddDays(-1);
                    break;
                case CalendarItemCode.CurrentYear:
                    var cy = new DateTime(endDate.Year, 1, 1);
                    cy = cy.AddYears(1);
                    endDate = cy.AddDays(-1); // last day of current year
                    break;
                case CalendarItemCode.LastYear:
                    var ly = new DateTime(endDate.Year, 1, 1);
                    // The first of January minus one day gives 31 December of the previous year.
                    endDate = ly.AddDays(-1);
                    break;

                //currently not supported
                case CalendarItemCode.NextWeek:
                case CalendarItemCode.LastCalendarWeekOfCurrentYear:
                case CalendarItemCode.NextMonth:
                case CalendarItemCode.NextYear:
                // Unsupported codes and any other value leave endDate as today.
                default:
                    break;
            }
            // DateTime.Today is midnight, so adding a day and removing a second gives 23:59:59 on
            // the end date; for CurrentMonth in January this is 31 January 23:59:59.
            var end = endDate.AddDays(1);
            end = end.AddSeconds(-1);
            // The dialog opens with a one-time trigger at that moment, which the user can change
            // before confirming.
            TredDialog.Trigger = new TimeTrigger(end);
            TredDialog.Text = RcLocalization.Trigger_New_Title;
            TredDialog.ShowDialog();
            if (TredDialog.DialogResult == System.Windows.Forms.DialogResult.OK)
                Messenger.Default.Send(
                    new NewTriggerAddedArgs
                    {
                        TaskName = task.TaskName,
                        NewTrigger = new Trigger(TredDialog.Trigger)
                    });
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

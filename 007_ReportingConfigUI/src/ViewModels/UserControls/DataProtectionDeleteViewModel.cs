/*
 * View model for the data-protection delete settings of one report task. Each editing setter
 * raises change notifications, mirrors the new value into the shared generateTask object and sets
 * IsDirty. Two lazily created commands read that same object: one asks ReportingService to
 * generate the report, the other writes every task column through the repository. Both commands
 * raise the work-started event, fill the progress dialog, run the call on a pool thread and then,
 * on the captured synchronization context, raise work-ended and show a result box. generateTask
 * must be non-null before any mirroring setter or command runs.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Communication;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public sealed partial class DataProtectionDeleteViewModel : ViewModelBasevaldaNo, IDisposable
    {
        /// <summary>
        /// Property names passed to the change notifications; each must match its property exactly
        /// or bindings will not refresh.
        /// </summary>
        public const string IsDirtyPropertyName = "IsDirty";

        public const string TaskEmailsPropertyName = "TaskEmails";
        public const string TaskEmailSubjectPropertyName = "TaskEmailSubject";
        public const string DoDeletePropertyName = "DoDelete";
        public const string RetentionPeriodPropertyName = "RetentionPeriod";
        public const string ReportTypePropertyName = "ReportType";

        /// <summary>
        /// Used only by the save command, to write the edited task back.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;

        /// <summary>
        /// Only the four editing setters change this, and they only ever set it to true; ReportType
        /// leaves it alone.
        /// </summary>
        private bool isDirty;
        private RelayCommand generateReportCommand;
        private RelayCommand saveTaskCommand;
        /// <summary>
        /// Shared task record that the setters write into and both commands read their id, name and
        /// recipients from.
        /// </summary>
        private TaskDto generateTask;
        private string taskEmails;
        private string taskEmailSubject;
        private bool doDelete;
        private int retentionPeriod;
        private int reportId;
        /// <summary>
        /// Supplies the Type argument passed to GenerateReport.
        /// </summary>
        private ReportConfigEntryViewModel reportConfig;
        private string reportType;

        #region public interface

        /// <summary>
        /// The constructor also subscribes this instance to SelectedReportChangingArgs messages on
        /// the default messenger, routing them to OnSelectedReportChanging.
        /// </summary>
        public DataProtectionDeleteViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            Messenger.Default.Register<SelectedReportChangingArgs>(this, OnSelectedReportChanging);
        }

        /// <summary>
        /// Gets/sets whether this instance was changed since last save.
        /// </summary>
        /// <value>
        /// Whether this instance was changed since last save.
        /// </value>
        public bool IsDirty
        {
            get { return isDirty; }
            set
            {
                // The equality guard suppresses redundant notifications; assigning true while
                // already true raises no events.
                if (isDirty == value)
                {
                    return;
                }

                RaisePropertyChanging(IsDirtyPropertyName);
                isDirty = value;
                RaisePropertyChanged(IsDirtyPropertyName);
            }
        }

        public string TaskEmails
        {
            get { return taskEmails; }
            set
            {
                if (taskEmails == value)
                {
                    return;
                }

                RaisePropertyChanging(TaskEmailsPropertyName);
                taskEmails = value;
                // Writing through to generateTask lets the save command send the edit without a
                // separate copy step.
                generateTask.TaskEmails = value;
                // IsDirty is set before this property's PropertyChanged, so IsDirty listeners hear
                // of the change first.
                IsDirty = true;
                RaisePropertyChanged(TaskEmailsPropertyName);
            }
        }
        /// <summary>
        /// Unlike the other editable values, this one is only stored and announced; it is not
        /// copied into generateTask and does not mark the instance dirty.
        /// </summary>
        public string ReportType
        {
            get { return reportType; }
            set
            {
                if (reportType == value)
                {
                    return;
                }

                RaisePropertyChanging(ReportTypePropertyName);
                reportType = value;
                RaisePropertyChanged(ReportTypePropertyName);
            }
        }

        public string TaskEmailSubject
        {
            get { return taskEmailSubject; }
            set
            {
                if (taskEmailSubject == value)
                {
                    return;
                }

                RaisePropertyChanging(TaskEmailSubjectPropertyName);
                taskEmailSubject = value;
                generateTask.TaskEmailSubject = value;
                IsDirty = true;
                RaisePropertyChanged(TaskEmailSubjectPropertyName);
            }
        }

        public bool DoDelete
        {
            get { return doDelete; }
            set
            {
                if (doDelete == value)
                {
                    return;
                }

                RaisePropertyChanging(DoDeletePropertyName);
                doDelete = value;
                // DoDelete is stored in the task's DataProtectionDelete column.
                generateTask.DataProtectionDelete = value;
                IsDirty = true;
                RaisePropertyChanged(DoDeletePropertyName);
            }
        }

        public int RetentionPeriod
        {
            get { return retentionPeriod; }
            set
            {
                if (retentionPeriod == value)
                {
                    return;
                }

                RaisePropertyChanging(RetentionPeriodPropertyName);
                retentionPeriod = value;
                // No range check is applied, so zero or a negative number is passed on to the task
                // as is.
                generateTask.RetentionPeriodTime = value;
                IsDirty = true;
                RaisePropertyChanged(RetentionPeriodPropertyName);
            }
        }

        #endregion

        public RelayCommand GenerateReportCommand
        {
            // The command is created on first access and reused afterwards; no CanExecute is
            // given, so it is always enabled.
            get { return generateReportCommand ?? (generateReportCommand = new RelayCommand(OnGenerateReportCommand)); }
        }

        public RelayCommand SaveTaskCommand
        {
            get { return saveTaskCommand ?? (saveTaskCommand = new RelayCommand(OnSaveTaskCommand)); }
        }

        public void Dispose()
        {
        }

        #region helpers

        /// <summary>
        /// Overrides only to forward to the base implementation.
        /// </summary>
        protected override void RaisePropertyChanged(string propertyName)
        {
            base.RaisePropertyChanged(propertyName);
        }

        private void OnGenerateReportCommand()
        {
            // The leave entry is logged once the work is scheduled, not when generation finishes.
            Gurock.SmartInspect.SiAuto.Main.EnterMethod(Gurock.SmartInspect.Level.Debug, this, "OnGenerateReportCommand");
            RaiseWorkStartedEvent();
            ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_GenerateReport;
            ProgressDialogVm.ProgressMessage = String.Format(RcLocalization.ProgressDialog_ProgressMessage_GenerateReport, generateTask.Name);

            var ta = Task.Factory.StartNew(() =>
            {
                // Runs on a thread-pool thread, so the UI stays responsive while the progress
                // dialog is shown.
                ReportingService.GenerateReport(generateTask.Task_ID, reportConfig.Type);
            });

            // The continuation runs whether the task succeeded or faulted, and it runs on the
            // context captured here, so RaiseWorkEndedEvent and MessageBox run on the calling UI
            // thread.
            ta.ContinueWith(t =>
            {
                RaiseWorkEndedEvent();

                if (t.Exception == null)
                {
                    // For example, TaskEmails "a@b" is formatted into the finish text, while null,
                    // empty or whitespace-only recipients pick the no-recipient text.
                    var message = !String.IsNullOrWhiteSpace(generateTask.TaskEmails) ? String.Format(RcLocalization.ReportGeneration_Finish_Message_Text, generateTask.TaskEmails) : RcLocalization.ReportGeneration_Finish_Message_Text_NoRecipient;
                    MessageBox.Show(message, RcLocalization.ReportGeneration_Finish_Message_Caption, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    // t.Exception is an AggregateException; its InnerException is the exception
                    // thrown by GenerateReport.
                    MessageBox.Show(t.Exception.InnerException.Message, RcLocalization.ReportGeneration_Error_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
            Gurock.SmartInspect.SiAuto.Main.LeaveMethod(Gurock.SmartInspect.Level.Debug, this, "OnGenerateReportCommand");
        }


        /// <summary>
        /// Saves every column of generateTask, not only the data-protection fields, so any other
        /// edits held in that object are written too.
        /// </summary>
        private void OnSaveTaskCommand()
        {
            RaiseWorkStartedEvent();
            ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_SaveTask;
            ProgressDialogVm.ProgressMessage = String.Format(RcLocalization.ProgressDialog_ProgressMessage_SaveTask, generateTask.Name);
            // The repository call runs on a pool thread; the dialog and the result box follow the
            // same pattern as report generation.
            Task ta = Task.Factory.StartNew(() =>
            {
                // Both log lines are written before the update is attempted.
                SiAuto.Main.LogMessage("Saving task in 'Edit'-mode. Updating task (TaskId: " + generateTask.Task_ID.ToString() + ", NORDERIA-Name:" + generateTask.NameInTaskPlanner + ")...");
                SiAuto.Main.LogMessage("Saving task (TaskId: " + generateTask.Task_ID.ToString() + ") to DB...");
                // Repository failures are logged and shown inside this try, then rethrown so the
                // continuation takes its error branch.
                try
                {
                    //TASK TABLE
                    reportConfigRepository.UpdateTask(generateTask.Task_ID, generateTask.Language_ID, generateTask.Name,
                        generateTask.CreationDate, generateTask.Range, generateTask.RangeCode, generateTask.TaskEmails, generateTask.PDFTemplate, generateTask.HTMLTemplate, null,
                        generateTask.WithCharts, generateTask.TaskEmailSubject, generateTask.CustomNamePrefix, generateTask.IntervalValue,
                        generateTask.RetentionPeriodTime, generateTask.AnonymizationPeriodTime, generateTask.WithLegend, generateTask.DataProtectionDelete, generateTask.DataProtectionAnonymize, generateTask.JoinTransferredCalls);

                    // Reached only when UpdateTask returns without throwing.
                    SiAuto.Main.LogMessage("Task (TaskId: " + generateTask.Task_ID.ToString() + ") has been saved to DB successfully.");
                }
                catch (Exception e)
                {
                    // The exception is logged before the error box, so the log keeps the details
                    // even if the dialog is dismissed.
                    SiAuto.Main.LogException(e);
                    SiAuto.Main.LogMessage("Task (TaskId: " + generateTask.Task_ID.ToString() + ") has NOT been saved to DB.");
                    // This box is shown from the worker thread, and after the rethrow the
                    // continuation shows a second box with the exception message, so a failed save
                    // produces two dialogs.
                    MessageBox.Show(RcLocalization.Task_SaveChanges_ErrorMessage_Text, RcLocalization.Task_SaveChanges_ErrorMessage_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    throw;
                }
            });

            ta.ContinueWith(t =>
            {
                RaiseWorkEndedEvent();

                if (t.Exception == null)
                {
                    // Shown only when the update completed without an exception.
                    var message = RcLocalization.DataProtection_Apply_Finish_Message_Text;
                    MessageBox.Show(message, RcLocalization.DataProtection_Apply_Finish_Message_Caption, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    // Shows the repository exception's own message, unwrapped from the
                    // AggregateException.
                    MessageBox.Show(t.Exception.InnerException.Message, RcLocalization.DataProtection_Apply_Error_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        #endregion
    }
}

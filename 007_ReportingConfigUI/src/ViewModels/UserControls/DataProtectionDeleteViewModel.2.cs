/*
 * Backs a user control that edits the data-protection settings of the task behind the currently
 * selected report. When a SelectedReportChangingArgs message arrives from the default messenger,
 * it loads the report's first task from the repository and copies its emails, subject, delete flag
 * and retention period into bindable properties. Edits to those properties are written through to
 * the same TaskDto and set IsDirty. Two commands then run work on a background task: one asks the
 * reporting service to generate the report, the other sends every field of the task back to the
 * repository. Their results are shown in message boxes on the UI thread.
 */
#region namespace imports

using System;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Communication;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using WpfComponentsvaldaNo.ProgressDialog;
using Task = System.Threading.Tasks.Task;
using Gurock.SmartInspect;
using System.Windows.Controls;

#endregion namespace imports

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public sealed class DataProtectionDeleteViewModel : ViewModelBasevaldaNo, IDisposable
    {
        #region fields

        /// <summary>
        /// Source of the tasks loaded on selection change and target of the update in OnSaveTask.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;

        /// <summary>
        /// Set by the editable setters; reset straight through the field after a new report is
        /// loaded.
        /// </summary>
        private bool isDirty;
        private string taskEmails;
        private string taskEmailSubject;
        private bool doDelete;
        private int retentionPeriod;
        private int reportId;

        /// <summary>
        /// Selected report entry; OnGenerateReportService reads its Type when the generation runs.
        /// </summary>
        private ReportConfigEntryViewModel reportConfig;
        private RelayCommand generateReportCommand;
        private RelayCommand saveTaskCommand;
        /// <summary>
        /// The task being edited. It is null until a report with at least one task is selected, and
        /// both commands do nothing while it is null.
        /// </summary>
        private TaskDto generateTask;
        private string reportType;

        #endregion fields

        #region ctor

        /// <summary>
        /// Subscribes this instance to selection messages at construction, so values load only
        /// after the first report selection is broadcast.
        /// </summary>
        public DataProtectionDeleteViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            Messenger.Default.Register<SelectedReportChangingArgs>(
                this, OnSelectedReportChanging);
        }

        #endregion ctor

        #region properties

        /// <summary>
        /// The name constants are passed to the change events and must match the property names, or
        /// bindings will not refresh.
        /// </summary>
        public const string IsDirtyPropertyName = "IsDirty";
        /// <summary>
        /// The setters here return early on an equal value, so assigning the current value raises
        /// no events and leaves IsDirty as it was.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return isDirty;
            }
            set
            {
                if (isDirty == value)
                {
                    return;
                }

                RaisePropertyChanging(IsDirtyPropertyName);
                isDirty = value;
                RaisePropertyChanged(IsDirtyPropertyName);
            }
        }

        public const string TaskEmailsPropertyName = "TaskEmails";
        public string TaskEmails
        {
            get
            {
                return taskEmails;
            }
            set
            {
                if (taskEmails == value)
                {
                    return;
                }

                RaisePropertyChanging(TaskEmailsPropertyName);
                taskEmails = value;
                // Write-through to the task, skipped when no task has been loaded.
                if (generateTask != null) generateTask.TaskEmails = value;
                // Any accepted edit marks the view model dirty, including assignments made while a
                // report is being loaded.
                IsDirty = true;
                RaisePropertyChanged(TaskEmailsPropertyName);
            }
        }

        public const string ReportTypePropertyName = "ReportType";
        /// <summary>
        /// Display-only value: unlike the other setters it neither writes to the task nor sets
        /// IsDirty.
        /// </summary>
        public string ReportType
        {
            get
            {
                return reportType;
            }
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

        public const string TaskEmailSubjectPropertyName = "TaskEmailSubject";
        public string TaskEmailSubject
        {
            get
            {
                return taskEmailSubject;
            }
            set
            {
                if (taskEmailSubject == value)
                {
                    return;
                }

                RaisePropertyChanging(TaskEmailSubjectPropertyName);
                taskEmailSubject = value;
                // The subject, delete flag and retention period map onto TaskDto members with
                // different names: TaskEmailSubject, DataProtectionDelete and RetentionPeriodTime.
                if (generateTask != null) generateTask.TaskEmailSubject = value;
                IsDirty = true;
                RaisePropertyChanged(TaskEmailSubjectPropertyName);
            }
        }

        public const string DoDeletePropertyName = "DoDelete";
        public bool DoDelete
        {
            get
            {
                return doDelete;
            }
            set
            {
                if (doDelete == value)
                {
                    return;
                }

                RaisePropertyChanging(DoDeletePropertyName);
                doDelete = value;
                if (generateTask != null) generateTask.DataProtectionDelete = value;
                IsDirty = true;
                RaisePropertyChanged(DoDeletePropertyName);
            }
        }

        public const string RetentionPeriodPropertyName = "RetentionPeriod";
        /// <summary>
        /// No range check is made; any int, including zero or negative values, reaches the task.
        /// </summary>
        public int RetentionPeriod
        {
            get
            {
                return retentionPeriod;
            }
            set
            {
                if (retentionPeriod == value)
                {
                    return;
                }

                RaisePropertyChanging(RetentionPeriodPropertyName);
                retentionPeriod = value;
                if (generateTask != null) generateTask.RetentionPeriodTime = value;
                IsDirty = true;
                RaisePropertyChanged(RetentionPeriodPropertyName);
            }
        }

        /// <summary>
        /// Both commands are created on first access and reused after that, with no CanExecute
        /// predicate, so the null-task checks sit inside the handlers.
        /// </summary>
        public RelayCommand GenerateReportCommand
        {
            get
            {
                return generateReportCommand
                       ?? (generateReportCommand = new RelayCommand(OnGenerateReportCommand));
            }
        }

        public RelayCommand SaveTaskCommand
        {
            get
            {
                return saveTaskCommand ?? (saveTaskCommand = new RelayCommand(OnSaveTaskCommand));
            }
        }

        #endregion properties

        #region methods

        public void Dispose()
        {
        }

        public override void RaisePropertyChanged(string propertyName)
        {
            base.RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Runs for every selection message sent through the default messenger, whichever control
        /// sent it.
        /// </summary>
        private void OnSelectedReportChanging(SelectedReportChangingArgs args)
        {
            // A null new report is ignored, so the previous report and task stay loaded and
            // editable.
            if (args.NewReport == null)
            {
                return;
            }

            reportConfig = args.NewReport;
            reportId = args.NewReport.ReportConfigId;
            ReportType = args.NewReport.Type;
            // Only the first task returned is edited. If the report has none, generateTask becomes
            // null and the fields are cleared.
            generateTask = reportConfigRepository.GetAllTasks(reportId).FirstOrDefault();

            // generateTask is assigned before the setters run, so their write-through targets the
            // new task, copying its own values back onto it, rather than pushing its values into
            // the previously loaded one.
            if (generateTask != null)
            {
                TaskEmails = generateTask.TaskEmails;
                TaskEmailSubject = generateTask.TaskEmailSubject;
                DoDelete = generateTask.DataProtectionDelete;
                RetentionPeriod = generateTask.RetentionPeriodTime;
            }
            else
            {
                // With no task the write-through is skipped, but each setter still marks the view
                // model dirty when the value changes.
                TaskEmails = null;
                TaskEmailSubject = null;
                DoDelete = false;
                RetentionPeriod = 0;
            }

            // Loading through the setters sets IsDirty to true, so it is cleared here. Writing the
            // field directly raises no IsDirty change event.
            isDirty = false;
        }

        /// <summary>
        /// Generation runs on a thread-pool task. The continuation is scheduled on the
        /// synchronization context captured here, which is the UI context when the command runs
        /// from a binding, so the message boxes run there.
        /// </summary>
        private void OnGenerateReportCommand()
        {
            if (generateTask == null) return;
            // Enter and leave bracket only the setup and scheduling; LeaveMethod is logged right
            // after StartNew, before the generation finishes.
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnGenerateReportCommand");
            RaiseWorkStartedEvent();
            ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_GenerateReport;
            ProgressDialogVm.ProgressMessage = String.Format(
                RcLocalization.ProgressDialog_ProgressMessage_GenerateReport, generateTask.Name);

            Task.Factory.StartNew(OnGenerateReportService)
                .ContinueWith(
                    t =>
                        {
                            // Work-ended is raised before the result box, for success and failure
                            // alike.
                            RaiseWorkEndedEvent();
                            if (t.Exception == null)
                            {
                                var phrase = String.IsNullOrWhiteSpace(generateTask.TaskEmails)
                                                 ? RcLocalization.Utils_Nobody
                                                 : String.Format("({0})", generateTask.TaskEmails);
                                MessageBox.Show(
                                    String.Format(RcLocalization.ReportGeneration_Finish_Message_Text, phrase),
                                    RcLocalization.ReportGeneration_Finish_Message_Caption, MessageBoxButton.OK,
                                    MessageBoxImage.Asterisk);
                            }
                            else
                            {
                                // t.Exception is an AggregateException wrapping the failure, so
                                // the inner exception's message is the one shown.
                                MessageBox.Show(
                                    t.Exception.InnerException.Message,
                                    RcLocalization.ReportGeneration_Error_Caption,
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        }, TaskScheduler.FromCurrentSynchronizationContext());
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnGenerateReportCommand");
        }

        /// <summary>
        /// Called on the background thread, and needs both generateTask and reportConfig to be set.
        /// </summary>
        private void OnGenerateReportService()
        {
            ReportingService.GenerateReport(generateTask.Task_ID, reportConfig.Type);
        }

        /// <summary>
        /// Follows the same pattern as report generation: progress title and message first, then
        /// background work, then the result box on the captured context.
        /// </summary>
        private void OnSaveTaskCommand()
        {
            if (generateTask == null) return;
            RaiseWorkStartedEvent();
            ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_SaveTask;
            ProgressDialogVm.ProgressMessage = String.Format(
                RcLocalization.ProgressDialog_ProgressMessage_SaveTask, generateTask.Name);

            Task.Factory.StartNew(OnSaveTask).ContinueWith(
                    t =>
                        {
                            RaiseWorkEndedEvent();
                            // OnSaveTask rethrows after its error box, so a failed update does
                            // not show the success message.
                            if (t.Exception == null)
                            {
                                MessageBox.Show(
                                    RcLocalization.DataProtection_Apply_Finish_Message_Text,
                                    RcLocalization.DataProtection_Apply_Finish_Message_Caption, MessageBoxButton.OK,
                                    MessageBoxImage.Asterisk);
                            }
                            else
                            {
                                MessageBox.Show(
                                    t.Exception.InnerException.Message,
                                    RcLocalization.DataProtection_Apply_Error_Caption,
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the error box in the catch is shown from that thread,
        /// before the continuation shows its own error box.
        /// </summary>
        private void OnSaveTask()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnSaveTask");
            {
                SiAuto.Main.LogMessage(
                    "Saving task in 'Edit'-mode. " +
                    "Updating task (TaskId: " + generateTask.Task_ID +
                    ", NORDERIA-Name:" + generateTask.NameInTaskPlanner + ")...");
                SiAuto.Main.LogMessage("Saving task (TaskId: " + generateTask.Task_ID + ") to DB...");
                try
                {
                    // Sends every TaskDto field, not only the four edited here, so the rest of the
                    // task is saved as it was loaded. The null is cast to SecureString so the
                    // argument has that type.
                    reportConfigRepository.UpdateTask(
                          generateTask.Task_ID,
                          generateTask.Language_ID,
                          generateTask.Name,
                          generateTask.CreationDate,
                          generateTask.Range,
                          generateTask.RangeCode,
                          generateTask.TaskEmails,
                          generateTask.PDFTemplate,
                          generateTask.HTMLTemplate,
                          (SecureString)null,
                          generateTask.WithCharts,
                          generateTask.TaskEmailSubject,
                          generateTask.CustomNamePrefix,
                          generateTask.IntervalValue,
                          generateTask.RetentionPeriodTime,
                          generateTask.WithLegend,
                          generateTask.DataProtectionDelete,
                          generateTask.JoinTransferredCalls);
                    SiAuto.Main.LogMessage("Task (TaskId: " + generateTask.Task_ID + ") has been saved to DB successfully.");
                }
                catch (Exception ex)
                {
                    // The exception is logged and the user gets the localized save-error box
                    // before it is rethrown to the continuation.
                    SiAuto.Main.LogException(ex);
                    SiAuto.Main.LogMessage("Task (TaskId: " + generateTask.Task_ID + ") has NOT been saved to DB.");
                    MessageBox.Show(
                        RcLocalization.Task_SaveChanges_ErrorMessage_Text,
                        RcLocalization.Task_SaveChanges_ErrorMessage_Caption,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    SiAuto.Main.LeaveMethod(Level.Debug, this, "OnSaveTask");
                    throw;
                }
                finally
                {
                    SiAuto.Main.LeaveMethod(Level.Debug, this, "OnSaveTask");
                }
            }
        }

        #endregion methods
    }
}

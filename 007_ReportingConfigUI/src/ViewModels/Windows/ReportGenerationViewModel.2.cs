/*
 * Drives a window that lists the tasks of one report configuration and lets the user add,
 * duplicate, delete, save and run them. Work arrives in two ways: through handlers registered on
 * the default MVVM Light messenger, and through relay commands. Most handlers end by reloading the
 * task list from the repository or by assigning SelectedTask, whose setter broadcasts the chosen
 * task's data to other listeners. OnGenerateReport sets the report context (ReportId, ReportType,
 * ReportName) before LoadData runs, because LoadData reads the stored report id and fills the
 * language cache that OnTaskAdded later relies on. Duplication and report generation run on a
 * background task and report back on the UI thread.
 */
namespace ReportingConfig.UI.ViewModels.Windows
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using ReportingConfig.Calendar;
    using ReportingConfig.ModelsAndContracts;
    using ReportingConfig.ModelsAndContracts.Contracts;
    using ReportingConfig.ModelsAndContracts.Exceptions;
    using ReportingConfig.ModelsAndContracts.ModelsDto;
    using ReportingConfig.ModelsAndContracts.Properties;
    using ReportingConfig.UI.Communication;
    using ReportingConfig.UI.Enums;
    using ReportingConfig.UI.MessengerArgs;
    using ReportingConfig.UI.ViewModels.ItemTemplates;
    using ReportingConfig.UI.NorderiaHandling;
    using Gurock.SmartInspect;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using WpfComponentsvaldaNo.ProgressDialog;
    using ViewModelBasevaldaNo = WpfComponentsvaldaNo.ProgressDialog.ViewModelBasevaldaNo;
    using Infralution.Localization.Wpf;

    /// <summary>
    /// The progress-dialog base class supplies RaiseWorkStartedEvent, RaiseWorkEndedEvent and
    /// ProgressDialogVm, which frame the long-running commands below.
    /// </summary>
    public class ReportGenerationViewModel : ViewModelBasevaldaNo
    {
        #region Fields
        /// <summary>
        /// These names are passed to both RaisePropertyChanging and RaisePropertyChanged, so
        /// bindings see the change before and after the field is written.
        /// </summary>
        public const string ReportIdPropertyName = "ReportId";
        public const string ReportHeaderPropertyName = "ReportHeader";
        public const string SelectedTaskPropertyName = "SelectedTask";
        /// <summary>
        /// ReportName is a plain field, so assigning it raises no change notification; its value is
        /// copied into each SelectedTaskChangedArgs.
        /// </summary>
        public string ReportName;
        private readonly IReportConfigRepository reportConfigRepository;
        /// <summary>
        /// The collection instance is never replaced and the getter returns it as is, so bindings
        /// stay attached; LoadData clears and refills it.
        /// </summary>
        private readonly ObservableCollection<TaskEntryViewModel> tasks = new ObservableCollection<TaskEntryViewModel>();
        /// <summary>
        /// Filled by LoadData on each call and read by OnTaskAdded to find ISO codes, so it stays
        /// empty until LoadData has run at least once.
        /// </summary>
        private List<LanguageDto> languages = new List<LanguageDto>();
        private int reportId;
        private string reportHeader;
        private TaskEntryViewModel selectedTask;
        /// <summary>
        /// Each command field stays null until its property is first read, then holds the created
        /// command for reuse.
        /// </summary>
        private RelayCommand addNewTaskCommand;
        private RelayCommand closeCommand;
        private RelayCommand duplicateTaskCommand;
        private RelayCommand generateReportCommand;
        private RelayCommand generateReportsCommand;
        private RelayCommand generateLiveReportCommand;
        #endregion

        /// <summary>
        /// Each handler is registered with this instance as the recipient, so messages of these
        /// types reach it for as long as the registration stands.
        /// </summary>
        public ReportGenerationViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            // Messenger Events
            Messenger.Default.Register<TaskAddedArgs>(this, this.OnTaskAdded);
            Messenger.Default.Register<TaskDeletedArgs>(this, this.OnTaskDeleted);
            Messenger.Default.Register<TaskChangeStautsArgs>(this, this.OnTaskChangeStauts);
            Messenger.Default.Register<DeleteNewTaskArgs>(this, this.OnDeleteNewTask);
            Messenger.Default.Register<ReloadTaskArgs>(this, this.OnReloadTask);
            Messenger.Default.Register<ReportConfigDeleteArgs>(this, this.ReportConfigDelete);
            Messenger.Default.Register<GenerateReportArgs>(this, this.OnGenerateReport);
        }

        public int ReportId
        {
            get
            {
                return this.reportId;
            }

            set
            {
                // Assigning an equal value returns early and raises no events; ReportType and
                // ReportHeader follow the same pattern.
                if (this.reportId == value)
                {
                    return;
                }

                this.RaisePropertyChanging(ReportIdPropertyName);
                this.reportId = value;
                this.RaisePropertyChanged(ReportIdPropertyName);
            }
        }

        #region ReportType
        public const string ReportTypePropertyName = "ReportType";
        private string reportType = string.Empty;
        public string ReportType
        {
            get
            {
                return this.reportType;
            }

            set
            {
                if (this.reportType == value)
                {
                    return;
                }

                this.RaisePropertyChanging(ReportTypePropertyName);
                this.reportType = value;
                this.RaisePropertyChanged(ReportTypePropertyName);
            }
        }
        #endregion

        public string ReportHeader
        {
            get
            {
                return this.reportHeader;
            }

            set
            {
                if (this.reportHeader == value)
                {
                    return;
                }

                this.RaisePropertyChanging(ReportHeaderPropertyName);
                this.reportHeader = value;
                this.RaisePropertyChanged(ReportHeaderPropertyName);
            }
        }

        public ObservableCollection<TaskEntryViewModel> Tasks
        {
            get
            {
                return this.tasks;
            }
        }

        public TaskEntryViewModel SelectedTask
        {
            get
            {
                return this.selectedTask;
            }

            set
            {
                // The comparison is by reference: assigning a different entry with equal values
                // still counts as a change, while assigning the same instance does nothing, which
                // is why OnReloadTask sets null first.
                if (ReferenceEquals(this.selectedTask, value))
                {
                    return;
                }

                this.RaisePropertyChanging(SelectedTaskPropertyName);

                // The changing message carries the outgoing task's id and is sent before the field
                // is overwritten, so listeners can still act on the old task.
                if (this.selectedTask != null)
                {
                    Messenger.Default.Send(
                        new SelectedTaskChangingArgs()
                        {
                            TaskId = selectedTask.TaskId
                        }
                    );
                }

                this.selectedTask = value;
                SiAuto.Main.LogObject(Level.Debug, SelectedTaskPropertyName, value);


                // For a non-null selection, listeners receive a full snapshot of the entry
                // together with the current report id, type and name, so they need no reference to
                // this view model.
                if (this.selectedTask != null)
                {
                    Messenger.Default.Send(
                        new SelectedTaskChangedArgs()
                        {
                            TaskId = selectedTask.TaskId,
                            TaskName = selectedTask.TaskName,
                            TaskEmails = selectedTask.TaskEmails,
                            TaskEmailSubject = selectedTask.TaskEmailSubject,
                            NameInTaskPlanner = selectedTask.NameInTaskPlanner,
                            CreationDate = selectedTask.CreationDate,
                            RangeCode = selectedTask.RangeCode,
                            Range = selectedTask.Range,
                            ReportId = this.reportId,
                            ReportType = this.ReportType,
                            ReportName = this.ReportName,
                            Modus = selectedTask.Modus,
                            XmlText = selectedTask.XmlText,
                            PDFTemplate = selectedTask.PdfTemplate,
                            HTMLTemplate = selectedTask.HtmlTemplate,
                            LangaugeId = selectedTask.LanguageId,
                            WithCharts = selectedTask.WithCharts,
                            CustomNamePrefix = selectedTask.CustomNamePrefix,
                            IntervalValue = selectedTask.IntervalValue,
                            WithLegend = selectedTask.WithLegend,
                            JoinTransferredCalls = selectedTask.JoinTransferredCalls
                        }
                    );
                }
                else
                {
                    // A null selection, for example after the list empties, sends only a marker
                    // message instead of task data.
                    Messenger.Default.Send<NoTaskSelectedArgs>(new NoTaskSelectedArgs());
                }

                // PropertyChanged is raised only after all messenger traffic for the change has
                // been sent.
                this.RaisePropertyChanged(SelectedTaskPropertyName);
            }
        }

        #region AddNewTaskCommand
        public RelayCommand AddNewTaskCommand
        {
            get
            {
                return this.addNewTaskCommand ?? (this.addNewTaskCommand = new RelayCommand(OnAddNewTask));
            }
        }
        #endregion

        #region CloseCommand
        public RelayCommand CloseCommand
        {
            get
            {
                return this.closeCommand ?? (this.closeCommand = new RelayCommand(OnCloseCommand)); ;
            }
        }
        #endregion

        #region DuplicateTaskCommand
        public RelayCommand DuplicateTaskCommand
        {
            get
            {
                return this.duplicateTaskCommand ?? (this.duplicateTaskCommand = new RelayCommand(OnDuplicateTaskCommand));
            }
        }
        #endregion

        #region GenerateReportCommand
        public RelayCommand GenerateReportCommand
        {
            get
            {
                return this.generateReportCommand ?? (this.generateReportCommand = new RelayCommand(OnGenerateReportCommand));
            }
        }
        #endregion

        #region GenerateReportsCommand
        public RelayCommand GenerateReportsCommand
        {
            get
            {
                return this.generateReportsCommand ??
                    (this.generateReportsCommand = new RelayCommand(OnGenerateReportsCommand));
            }
        }
        #endregion

        #region GenerateLiveReportCommand
        public RelayCommand GenerateLiveReportCommand
        {
            get
            {
                return this.generateLiveReportCommand ??
                    (this.generateLiveReportCommand = new RelayCommand(OnGenerateLiveReport));
            }
        }
        #endregion


        /// <summary>
        /// Rebuilds Tasks from the repository and then selects an entry according to id.
        /// </summary>
        public void LoadData(int id)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");
            // The language list is fetched again on each load, so later lookups see the current
            // languages.
            languages = this.reportConfigRepository.GetAllLanguages();
            // The tasks are fetched for the stored reportId field, not for id; id only chooses the
            // selection at the end.
            List<TaskDto> tasks = this.reportConfigRepository.GetAllTasks(reportId);
            Tasks.Clear();
            foreach (TaskDto task in tasks)
            {
                SiAuto.Main.LogObject(Level.Debug, "task", task);
                // First throws InvalidOperationException when no language has the task's
                // Language_ID, which stops the load with Tasks only partly filled.
                string isoCode = (from l in languages
                                  where l.Language_ID == task.Language_ID
                                  select l.ISOCode).First();
                // A null or empty last execution date is shown as the localized "never" text.
                string lastExecutionDate = string.IsNullOrEmpty(task.LastExecutionDate)
                    ? RcLocalization.Task_LastExecutionDate_Never
                    : task.LastExecutionDate;

                this.Tasks.Add(
                    new TaskEntryViewModel
                    {
                        TaskId = task.Task_ID,
                        TaskName = task.Name,
                        CustomNamePrefix = task.CustomNamePrefix,
                        TaskEmails = task.TaskEmails,
                        TaskEmailSubject = task.TaskEmailSubject,
                        NameInTaskPlanner = task.NameInTaskPlanner,
                        CreationDate = task.CreationDate,
                        LastExecutionDate = lastExecutionDate,
                        Range = task.Range,
                        RangeCode = (CalendarItemCode)task.RangeCode,
                        XmlText = task.XmlText,
                        PdfTemplate = task.PDFTemplate,
                        HtmlTemplate = task.HTMLTemplate,
                        LanguageId = task.Language_ID,
                        Language = isoCode,
                        WithCharts = task.WithCharts,
                        ReportType = this.ReportType,
                        IntervalValue = task.IntervalValue,
                        WithLegend = task.WithLegend,
                        JoinTransferredCalls = task.JoinTransferredCalls
                    }
                );
            }

            // Selection rules are: -1 selects the last entry, 0 the first, and any other value the
            // entry with that TaskId. For example, with tasks 3, 7 and 9, LoadData(7) selects 7,
            // while LoadData(8) or an empty list yields null, which sends NoTaskSelectedArgs.
            switch (id)
            {
                case -1:
                    this.SelectedTask = this.Tasks.LastOrDefault();
                    break;
                case 0:
                    this.SelectedTask = this.Tasks.FirstOrDefault();
                    break;
                default:
                    this.SelectedTask = this.Tasks.FirstOrDefault(t => t.TaskId == id);
                    break;
            }

            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }

        private void OnDeleteNewTask(DeleteNewTaskArgs task)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnDeleteNewTask");
            // Listeners are told about the deletion before the entry leaves the list.
            Messenger.Default.Send<DeletingNewTaskArgs>(new DeletingNewTaskArgs() { TaskName = task.TaskName });
            // Unsaved entries are matched by NameInTaskPlanner, the GUID name that OnAddNewTask
            // gives them, because their TaskId is still 0.
            TaskEntryViewModel newTask =
                this.Tasks.FirstOrDefault(t => t.NameInTaskPlanner.Equals(task.TaskName));
            if (newTask != null)
            {
                this.Tasks.Remove(newTask);
            }

            // The first remaining entry becomes selected, or null when none remain.
            this.SelectedTask = this.Tasks.FirstOrDefault();
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnDeleteNewTask");
        }

        private void OnDuplicateTaskCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnDuplicateTaskCommand");
            // The progress dialog opens before the background work starts; the continuation closes
            // it however the work ends.
            this.RaiseWorkStartedEvent();
            this.ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_DuplicateTask;
            this.ProgressDialogVm.ProgressMessage =
                String.Format(RcLocalization.ProgressDialog_ProgressMessage_DuplicateTask, this.SelectedTask.TaskName);
            // OnDuplicateTask runs on a pool thread. The continuation runs on the synchronization
            // context captured here, which is the UI thread when invoked from the command, so
            // MessageBox and LoadData run there.
            Task.Factory.StartNew(OnDuplicateTask).ContinueWith(t =>
            {
                this.RaiseWorkEndedEvent();
                // Background exceptions arrive wrapped in an AggregateException, and only the
                // first inner exception's message is shown.
                if (t.Exception != null)
                {
                    MessageBox.Show(t.Exception.InnerException.Message,
                                    RcLocalization.ReportGeneration_DuplicateTask_Error_Caption, MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                    // After an error the list is reloaded with the first entry selected.
                    this.LoadData(0);
                }
                else
                {
                    // After success the list is reloaded with the last entry selected.
                    this.LoadData(-1);
                }
            },
            TaskScheduler.FromCurrentSynchronizationContext());

            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnDuplicateTaskCommand");
        }

        private void OnReloadTask(ReloadTaskArgs task)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnReloadTask");
            // An existing task is re-selected by id so that its current values are broadcast
            // again.
            if (task.Modus == Mode.Edit)
            {
                SiAuto.Main.LogMessage("Reload an already existing task.");
                // Clearing the selection first forces the setter to run even when the lookup
                // returns the same instance. Listeners therefore receive NoTaskSelectedArgs
                // followed by a fresh SelectedTaskChangedArgs.
                this.SelectedTask = null;
                this.SelectedTask = this.Tasks.FirstOrDefault(t => t.TaskId == (task.TaskId));
                SiAuto.Main.LogObject(SelectedTaskPropertyName, this.SelectedTask);
            }
            else
            {
                SiAuto.Main.LogMessage("Reload a new to-be-created task.");
                // For a task not yet saved, only the changing message is sent with the current
                // selection's id (0 for entries created by OnAddNewTask), so a task must be
                // selected here.
                Messenger.Default.Send<SelectedTaskChangingArgs>(
                        new SelectedTaskChangingArgs()
                        {
                            TaskId = selectedTask.TaskId
                        }
                    );
            }

            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnReloadTask");
        }

        private void OnTaskChangeStauts(TaskChangeStautsArgs task)
        {
            // First throws if no entry has the id. Selecting the entry before forwarding the
            // status means listeners receive its changed-args before TaskStautsChangedArgs.
            TaskEntryViewModel changeStatusTask = this.Tasks.First(t => t.TaskId == task.TaskId);
            this.SelectedTask = changeStatusTask;
            Messenger.Default.Send<TaskStautsChangedArgs>(
                new TaskStautsChangedArgs()
                {
                    TaskId = task.TaskId,
                    IsActive = task.IsActive
                }
            );
        }

        private void OnTaskDeleted(TaskDeletedArgs task)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnTaskDeleted");
            // After a deletion the whole list is reloaded and the first entry is selected.
            this.LoadData(0);
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnTaskDeleted");
        }

        private void OnTaskAdded(TaskAddedArgs newAddedTask)
        {
            // The saved task's values are written into whichever entry is currently selected, so
            // SelectedTask must be non-null and should be the entry being added.
            this.SelectedTask.TaskId = newAddedTask.Id;
            this.SelectedTask.TaskName = newAddedTask.Name;
            this.SelectedTask.RangeCode = newAddedTask.RangeCode;
            this.SelectedTask.Range = newAddedTask.Range;
            this.SelectedTask.TaskEmails = newAddedTask.TaskEmails;
            this.SelectedTask.TaskEmailSubject = newAddedTask.TaskEmailSubject;
            this.SelectedTask.CreationDate = newAddedTask.CreationDate;
            this.SelectedTask.Modus = newAddedTask.Modus;
            this.SelectedTask.XmlText = newAddedTask.XmlText;
            this.SelectedTask.PdfTemplate = newAddedTask.PDFTemplate;
            this.SelectedTask.HtmlTemplate = newAddedTask.HTMLTemplate;
            this.SelectedTask.LanguageId = newAddedTask.LanguageId;
            // The same "never" substitution as in LoadData applies when no execution date is
            // stored.
            string lastExcecutionDate = this.reportConfigRepository.GetLastExecutionDate(this.SelectedTask.TaskId);
            this.SelectedTask.LastExecutionDate = string.IsNullOrEmpty(lastExcecutionDate)
                ? RcLocalization.Task_LastExecutionDate_Never
                : lastExcecutionDate;
            // A language id of 0 is looked up as language 1 for the ISO code only, while
            // LanguageId keeps 0. First throws if that language is not in the cached list, which
            // LoadData must have filled.
            this.SelectedTask.Language = (from l in languages
                                          where l.Language_ID == (newAddedTask.LanguageId == 0 ? 1 : newAddedTask.LanguageId)
                                          select l.ISOCode).First();

            // Re-selects by the new id. When this finds the instance already selected, the setter
            // returns early and sends no messages.
            this.SelectedTask = this.Tasks.FirstOrDefault(t => t.TaskId == newAddedTask.Id);
        }

        /// <summary>
        /// Opens an already exisiting report configuration with a list with all available tasks.
        /// </summary>
        private void OnGenerateReport(GenerateReportArgs generateReportArgs)
        {
            // The report context is set before LoadData because LoadData reads reportId and copies
            // ReportType into each entry.
            this.ReportId = generateReportArgs.ReportId;
            this.ReportType = generateReportArgs.Type;
            this.ReportName = generateReportArgs.Name;
            // For a report named Sales of type Daily, this yields the localized title followed by
            // " - Sales (Daily)".
            this.ReportHeader = RcLocalization.ReportGeneration_Title + " - " + generateReportArgs.Name + " (" + generateReportArgs.Type + ")";
            this.LoadData(0);
            // The show message is sent only after the task list has been loaded and a selection
            // made.
            Messenger.Default.Send<ShowReportGenerationArgs>(
                new ShowReportGenerationArgs()
                {
                    ReportId = generateReportArgs.ReportId,
                    Name = generateReportArgs.Name,
                    Type = generateReportArgs.Type
                }
            );
        }

        private void OnAddNewTask()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnAddNewTask");
            // One GUID serves as task name, email subject and planner name; OnDeleteNewTask later
            // finds the unsaved entry by that planner name.
            string taskName = Guid.NewGuid().ToString();
            // The task panel is reset before the new entry is selected and its data broadcast.
            Messenger.Default.Send<ResetTaskPanelArgs>(new ResetTaskPanelArgs());
            // The default language is the one whose ISO code equals the UI culture name, for
            // example "de-DE". If none matches, defaultLanguage is null and reading Language_ID
            // below throws before the entry is added.
            LanguageDto defaultLanguage = this.reportConfigRepository.GetAllLanguages().FirstOrDefault(
                l => l.ISOCode.Equals(CultureManager.UICulture.Name));

            // TaskId 0 and Mode.Add mark the entry as not yet persisted; nothing is written to the
            // repository here.
            var newTask = new TaskEntryViewModel
            {
                TaskId = 0,
                TaskName = taskName,
                CustomNamePrefix = string.Empty,
                TaskEmailSubject = taskName,
                NameInTaskPlanner = taskName,
                RangeCode = CalendarItemCode.Today,
                CreationDate = DateTime.Today,
                Range = "DayInHours",
                ReportId = this.reportId,
                Modus = Mode.Add,
                XmlText = string.Empty,
                LanguageId = defaultLanguage.Language_ID
            };
            this.Tasks.Add(newTask);
            // Selecting the entry broadcasts these defaults, so listeners receive them as the
            // current task.
            this.SelectedTask = newTask;
            SiAuto.Main.LogObject(Level.Debug, "NewCreatedTask", newTask);

            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnAddNewTask");
        }

        private void OnCloseCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnCloseCommand");
            // Closing only resets the task panel; Tasks and the selection are left unchanged.
            Messenger.Default.Send<ResetTaskPanelArgs>(new ResetTaskPanelArgs());
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnCloseCommand");
        }

        /// <summary>
        /// Duplicate a task with the same settings in the database and windows task planner.
        /// </summary>
        private void OnDuplicateTask()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnDuplicateTask");
            // Runs on a pool thread and reads SelectedTask at that moment. The repository copy is
            // made first so the new Task_ID exists, then that id is passed to
            // NorderiaHandler.CreateNorderiaTask. Exceptions from either step surface in the
            // continuation of OnDuplicateTaskCommand.
            TaskDto dupledTask = this.reportConfigRepository.DuplicateTask(this.SelectedTask.TaskId);

            SiAuto.Main.LogMessage(this.SelectedTask.TaskName + "(Id: " + this.SelectedTask.TaskId + ") has been in DB duplicated successfully. New Task: " + dupledTask.Name + "(Id: " + dupledTask.Task_ID + ")");
            NorderiaHandler.CreateNorderiaTask(dupledTask.Task_ID);

            SiAuto.Main.LogMessage(this.SelectedTask.TaskName + " has been in Windows Task Planner duplicated successfully. New Task: " + dupledTask.NameInTaskPlanner);
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnDuplicateTask");
        }

        /// <summary>
        /// Invoked through the messenger registration in the constructor, and can also be called
        /// directly because it is public.
        /// </summary>
        public void ReportConfigDelete(ReportConfigDeleteArgs report)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "ReportConfigDelete");
            try
            {
                // Written to the field directly, so the ReportId property raises no change
                // notifications.
                this.reportId = report.Id;

                // Collects the planner name of every task stored for the report.
                string[] reportTasks =
                    (from task in this.reportConfigRepository.GetAllTasks(this.reportId)
                     select task.NameInTaskPlanner).ToArray();
                // The handler is called only when the report has at least one task.
                if (reportTasks.Any())
                {
                    NorderiaHandler.DeleteNorderiaTasks(reportTasks);
                }
            }
            catch (NorderiaUserCredintialsException exception)
            {
                // A credentials failure is logged, then a DELETE_ALL request goes out carrying the
                // report id as TaskId and the report name as TaskName.
                SiAuto.Main.LogException(exception);
                try
                {
                    Messenger.Default.Send<AskForNorderiaUserCredentialsArgs>(
                        new AskForNorderiaUserCredentialsArgs()
                        {
                            Action = NorderiaTaskAction.DELETE_ALL,
                            TaskId = report.Id,
                            TaskName = report.ReportName
                        }
                    );
                }
                catch (NorderiaUserCredintialsException exception1)
                {
                    // The rethrow keeps the original stack. Exception types other than
                    // NorderiaUserCredintialsException from either block pass through unhandled.
                    SiAuto.Main.LogException(exception1);
                    throw;
                }
            }
            finally
            {
                // Runs on every path, so each enter log has a matching leave log.
                SiAuto.Main.LeaveMethod(Level.Debug, this, "ReportConfigDelete");
            }
        }

        private void OnGenerateReportsCommand()
        {
            // Only sends the parameters, leaving execution to the receiver. The first and last day
            // come from CalendarParser for the selected RangeCode, and the Range text is passed as
            // Groupierung.
            Messenger.Default.Send<ExecuteTaskWithNewData>(
                    new ExecuteTaskWithNewData()
                    {
                        TaskId = this.SelectedTask.TaskId,
                        TaskName = this.SelectedTask.TaskName,
                        SessionId = -1,
                        ReportType = ReportType,
                        FirstDay = CalendarParser.GetFirstDay(this.SelectedTask.RangeCode),
                        LastDay = CalendarParser.CalculateLastDay(this.SelectedTask.RangeCode),
                        Groupierung = this.SelectedTask.Range
                    }
                );
        }

        private void OnGenerateReportCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnGenerateReportCommand");
            // Uses the same progress-dialog framing as duplication: opened here and closed in the
            // continuation.
            this.RaiseWorkStartedEvent();
            this.ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_GenerateReport;
            this.ProgressDialogVm.ProgressMessage =
                String.Format(RcLocalization.ProgressDialog_ProgressMessage_GenerateReport, this.SelectedTask.TaskName);
            Task.Factory.StartNew(this.OnGenerateReportService).ContinueWith(t =>
            {
                this.RaiseWorkEndedEvent();
                if (t.Exception == null)
                {
                    //// refresh last execution date and set message for report generation finish message
                    this.SelectedTask.LastExecutionDate = this.reportConfigRepository.GetLastExecutionDate(this.SelectedTask.TaskId);
                    // Blank addresses show the localized "nobody" text; otherwise the list is
                    // wrapped in parentheses, so "ops, sales" becomes "(ops, sales)".
                    string recipients = string.IsNullOrWhiteSpace(this.SelectedTask.TaskEmails)
                                            ? RcLocalization.Utils_Nobody
                                            : string.Format("({0})", this.SelectedTask.TaskEmails);
                    MessageBox.Show(string.Format(RcLocalization.ReportGeneration_Finish_Message_Text, recipients),
                                    RcLocalization.ReportGeneration_Finish_Message_Caption, MessageBoxButton.OK,
                                    MessageBoxImage.Information);
                }
                else
                {
                    // Only the first inner exception's message is shown, and the execution date is
                    // not refreshed after an error.
                    MessageBox.Show(t.Exception.InnerException.Message, RcLocalization.ReportGeneration_Error_Caption,
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                }
            },
            TaskScheduler.FromCurrentSynchronizationContext());

            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnGenerateReportCommand");
        }

        /// <summary>
        /// Runs on a pool thread and reads SelectedTask and ReportType from there.
        /// </summary>
        private void OnGenerateReportService()
        {
            ReportingService.GenerateReport(this.SelectedTask.TaskId, this.ReportType);
        }

        private void OnGenerateLiveReport()
        {
            // Runs synchronously on the calling thread, without the progress dialog.
            ReportingService.GenerateLiveReport(this.SelectedTask.TaskId, this.SelectedTask.TaskName);
        }

        #region SaveTaskCommand

        private RelayCommand saveTaskCommand;

        public RelayCommand SaveTaskCommand
        {
            get
            {
                return this.saveTaskCommand ?? (this.saveTaskCommand = new RelayCommand(OnSaveTaskCommand));
            }
        }
        #endregion


        private void OnSaveTaskCommand()
        {
            // Reads the tasks stored for the current ReportId.
            List<TaskDto> tasks = this.reportConfigRepository.GetAllTasks(ReportId);
            // For a report with no tasks, a default entry is built and its own SaveTaskCommand is
            // executed, then the list is read again. First below throws if the list is still
            // empty.
            if (tasks.Count == 0)
            {
                string taskName = Guid.NewGuid().ToString();
                var taskmodel = new TaskEntryViewModel
                {
                    TaskId = 0,
                    TaskName = taskName,
                    CustomNamePrefix = string.Empty,
                    TaskEmailSubject = taskName,
                    NameInTaskPlanner = taskName,
                    RangeCode = CalendarItemCode.Today,
                    CreationDate = DateTime.Today,
                    Range = "DayInHours",
                    ReportId = this.reportId,
                    Modus = Mode.Add,
                    XmlText = string.Empty,
                    LanguageId = 0
                };
                taskmodel.SaveTaskCommand.Execute(null);
                tasks = this.reportConfigRepository.GetAllTasks(ReportId);

            }
            TaskDto task = tasks.First();

            // The entry takes its id, name, subject and planner name from the first stored task.
            // Range, date, mode and language are set to defaults rather than to the stored values.
            var taskModel = new TaskEntryViewModel
            {
                TaskId = task.Task_ID,
                TaskName = task.Name,
                CustomNamePrefix = string.Empty,
                TaskEmailSubject = task.TaskEmailSubject,
                NameInTaskPlanner = task.NameInTaskPlanner,
                RangeCode = CalendarItemCode.Today,
                CreationDate = DateTime.Today,
                Range = "DayInHours",
                ReportId = this.reportId,
                Modus = Mode.Add,
                XmlText = string.Empty,
                LanguageId = 0

            };
        }

    }
}

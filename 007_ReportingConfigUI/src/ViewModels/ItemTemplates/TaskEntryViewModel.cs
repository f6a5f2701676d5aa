/*
 * Holds the editable state of one scheduled report task for data binding, and exchanges everything
 * else with the rest of the UI through the MvvmLight default Messenger. Most properties share one
 * setter pattern that raises change notifications, and a few also raise notifications for names
 * whose values derive from them. Commands are built lazily, and each turns a user action into a
 * message: activate and deactivate send a status change, save sends TaskAddedArgs, and delete
 * sends one of two delete messages depending on whether the task has an id. The constructor
 * subscribes to dirty-state broadcasts, and the handler keeps only those matching this task's id.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using ReportingConfig.UI.MessengerArgs;
using RcProperties = ReportingConfig.ModelsAndContracts.Properties.RcLocalization;
using Calendar = ReportingConfig.Calendar;
using RcEnums = ReportingConfig.UI.Enums;
using RcConfig = ReportingConfig.UI.Configuration;


namespace ReportingConfig.UI.ViewModels.ItemTemplates
{
    public class TaskEntryViewModel : ViewModelBase
    {
        #region private member

        /// <summary>
        /// Kept as a preformatted string, so it is shown as given and never parsed here.
        /// </summary>
        private string lastExecutionDate;
        /// <summary>
        /// Backing fields for the lazily created commands; each stays null until its property is
        /// first read.
        /// </summary>
        private RelayCommand activateTaskCommand;
        private RelayCommand deactivateTaskCommand;
        private RelayCommand saveTaskCommand;
        private RelayCommand deleteTaskCommand;

        /// <summary>
        /// Plain auto-property: assigning it raises no change notification, so a view bound to it
        /// does not refresh after a later assignment.
        /// </summary>
        public string ReportType { get; set; }

        private int reportId;
        private int taskId;
        /// <summary>
        /// Backing field of LanguageId; OnSaveTask sends this field directly rather than going
        /// through the property, which returns the same value.
        /// </summary>
        private int langaugeId; //Id of Language which is used language col in db report table
        private string language;
        private string taskName;
        private string customNamePrefix;
        private string taskEmails;
        private string taskEmailSubject;
        private string nameInTaskPlanner;
        /// <summary>
        /// Left at the enum's default value until assigned; GetRangeCodeValue returns an empty
        /// label for any value outside its ten known codes.
        /// </summary>
        private Calendar.CalendarItemCode rangeCode;
        /// <summary>
        /// Starts as an empty string rather than null, so OnSaveTask sends an empty Range if it is
        /// never set.
        /// </summary>
        private string range = string.Empty;
        /// <summary>
        /// DateTime.Today is read once per instance at construction, giving midnight of that day;
        /// the value is not refreshed later.
        /// </summary>
        private DateTime creationDate = DateTime.Today;
        /// <summary>
        /// New instances start in Edit mode.
        /// </summary>
        private RcEnums.Mode modus = RcEnums.Mode.Edit;
        private string xmlText;
        private string pdfTemplate;
        private string htmlTemplate;
        private bool isDirty;
        private int intervalValue;
        /// <summary>
        /// The three report options declared here start enabled for a new instance.
        /// </summary>
        private bool withLegend = true;
        private bool joinTransferredCalls = true;
        private bool withCharts = true;
        

        #endregion

        #region ctor

        /// <summary>
        /// Each instance receives every TaskIsDirtyChangedArgs broadcast regardless of task;
        /// OnTaskIsDirtyChanged does the filtering by TaskId.
        /// </summary>
        public TaskEntryViewModel()
        { 
            Messenger.Default.Register<TaskIsDirtyChangedArgs>(this, OnTaskIsDirtyChanged);
        }

        #endregion

        #region commands

        /// <summary>
        /// The ?? assignment creates the command on the first read and returns that same instance
        /// afterwards, so bindings always see one object. No CanExecute delegate is given, so the
        /// command is always enabled.
        /// </summary>
        public RelayCommand SaveTaskCommand
        {
            get
            {
                return saveTaskCommand
                    ?? (saveTaskCommand = new RelayCommand(OnSaveTask));
            }
        }

        /// <summary>
        /// Lazily created like SaveTaskCommand; confirmation and the choice between the two delete
        /// messages happen in OnDeleteTask.
        /// </summary>
        public RelayCommand DeleteTaskCommand
        {
            get
            {
                return deleteTaskCommand
                    ?? (deleteTaskCommand = new RelayCommand(OnDeleteTask));
            }
        }

        #endregion

        #region public properties

        /// <summary>
        /// True only when the static ExecModus equals ADMIN. It is computed on every read and never
        /// raised as changed, so a bound view keeps its first result if the mode changes later.
        /// </summary>
        public bool TaskActionsEnabled
        {
            get
            {
                if (ReportingConfig.UI.Configuration.ExecutionModusSpecifier.ExecModus == Enums.ExecutionModus.ADMIN)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Each PropertyName constant is the string passed to the change events; it must spell the
        /// property's name exactly, or bindings listening for that property will not update.
        /// </summary>
        public const string ReportIdPropertyName = "ReportId";
        /// <summary>
        /// Setter pattern shared by the notifying properties: an equal value returns early with no
        /// events; otherwise PropertyChanging is raised while the old value is still stored, then
        /// the field is written, then PropertyChanged is raised. Example: assigning 4 when the id
        /// is already 4 raises nothing.
        /// </summary>
        public int ReportId
        {
            get
            {
                return this.reportId;
            }

            set
            {
                if (this.reportId == value)
                {
                    return;
                }

                this.RaisePropertyChanging(ReportIdPropertyName);
                this.reportId = value;
                this.RaisePropertyChanged(ReportIdPropertyName);
            }
        }

        public const string TaskIdPropertyName = "TaskId";
        public int TaskId
        {
            get
            {
                return this.taskId;
            }

            set
            {
                if (this.taskId == value)
                {
                    return;
                }

                this.RaisePropertyChanging(TaskIdPropertyName);
                this.taskId = value;
                this.RaisePropertyChanged(TaskIdPropertyName);
            }
        }

        public const string LanguageIdPropertyName = "LanguageId";
        public int LanguageId
        {
            get
            {
                return this.langaugeId;
            }

            set
            {
                if (this.langaugeId == value)
                {
                    return;
                }

                this.RaisePropertyChanging(LanguageIdPropertyName);
                this.langaugeId = value;
                this.RaisePropertyChanged(LanguageIdPropertyName);
            }
        }

        public const string LanguagePropertyName = "Language";
        public string Language
        {
            get
            {
                return this.language;
            }

            set
            {
                // String == compares by value, so reassigning an equal string raises no events,
                // and null replacing null also counts as equal.
                if (this.language == value)
                {
                    return;
                }

                this.RaisePropertyChanging(LanguagePropertyName);
                this.language = value;
                this.RaisePropertyChanged(LanguagePropertyName);
            }
        }

        public const string TaskNamePropertyName = "TaskName";
        public string TaskName
        {
            get
            {
                return this.taskName;
            }

            set
            {
                if (this.taskName == value)
                {
                    return;
                }

                this.RaisePropertyChanging(TaskNamePropertyName);
                this.taskName = value;
                this.RaisePropertyChanged(TaskNamePropertyName);
            }
        }

        public const string CustomNamePrefixPropertyName = "CustomNamePrefix";
        public string CustomNamePrefix
        {
            get
            {
                return this.customNamePrefix;
            }

            set
            {
                if (this.customNamePrefix == value)
                {
                    return;
                }

                this.RaisePropertyChanging(CustomNamePrefixPropertyName);
                this.customNamePrefix = value;
                this.RaisePropertyChanged(CustomNamePrefixPropertyName);
            }
        }

        public const string TaskEmailsPropertyName = "TaskEmails";
        public string TaskEmails
        {
            get
            {
                return this.taskEmails;
            }

            set
            {
                if (this.taskEmails == value)
                {
                    return;
                }

                this.RaisePropertyChanging(TaskEmailsPropertyName);
                this.taskEmails = value;
                this.RaisePropertyChanged(TaskEmailsPropertyName);
            }
        }

        public const string TaskEmailSubjectPropertyName = "TaskEmailSubject";
        public string TaskEmailSubject
        {
            get
            {
                return this.taskEmailSubject;
            }

            set
            {
                if (this.taskEmailSubject == value)
                {
                    return;
                }

                this.RaisePropertyChanging(TaskEmailSubjectPropertyName);
                this.taskEmailSubject = value;
                this.RaisePropertyChanged(TaskEmailSubjectPropertyName);
            }
        }
 
        public const string NameInTaskPlannerPropertyName = "NameInTaskPlanner";
        /// <summary>
        /// Used by OnDeleteTask as the task name in both delete messages, including for unsaved
        /// tasks that have no id yet.
        /// </summary>
        public string NameInTaskPlanner
        {
            get
            {
                return this.nameInTaskPlanner;
            }

            set
            {
                if (this.nameInTaskPlanner == value)
                {
                    return;
                }

                this.RaisePropertyChanging(NameInTaskPlannerPropertyName);
                this.nameInTaskPlanner = value;
                this.RaisePropertyChanged(NameInTaskPlannerPropertyName);
            }
        }

        public const string RangeCodePropertyName = "RangeCode";
        /// <summary>
        /// Besides its own name, the setter raises RangeCodeName and two further derived names,
        /// because those values are computed from the code and have no setter of their own to
        /// announce changes.
        /// </summary>
        public Calendar.CalendarItemCode RangeCode
        {
            get
            {
                return this.rangeCode;
            }

            set
            {
                if (this.rangeCode == value)
                {
                    return;
                }

                this.RaisePropertyChanging(RangeCodePropertyName);
                this.rangeCode = value;
                this.RaisePropertyChanged(RangeCodePropertyName);
                this.RaisePropertyChanged("RangeCodeName");
                this.RaisePropertyChanged("FirstDayToUIStr");
                this.RaisePropertyChanged("LastDayToUIStr");
            }
        }

        /// <summary>
        /// Computed on each read from RangeCode through GetRangeCodeValue; it has no backing field,
        /// so the view updates it only because the RangeCode setter raises this name.
        /// </summary>
        public string RangeCodeName
        {
            get
            {
                return GetRangeCodeValue(RangeCode);
            }
        }

        public const string RangePropertyName = "Range";
        /// <summary>
        /// Stored and sent on save independently of RangeCode; its setter raises only its own name.
        /// </summary>
        public string Range
        {
            get
            {
                return this.range;
            }

            set
            {
                if (this.range == value)
                {
                    return;
                }

                this.RaisePropertyChanging(RangePropertyName);
                this.range = value;
                RaisePropertyChanged(RangePropertyName);
            }
        }

        public const string CreationDatePropertyName = "CreationDate";
        public DateTime CreationDate
        {
            get
            {
                return this.creationDate;
            }

            set
            {
                // DateTime equality compares ticks only, so two values with the same ticks but a
                // different Kind count as equal and raise no events.
                if (this.creationDate == value)
                {
                    return;
                }

                this.RaisePropertyChanging(CreationDatePropertyName);
                this.creationDate = value;
                this.RaisePropertyChanged(CreationDatePropertyName);
            }
        }

        public const string ModusPropertyName = "Modus";
        public RcEnums.Mode Modus
        {
            get
            {
                return this.modus;
            }

            set
            {
                if (this.modus == value)
                {
                    return;
                }

                this.RaisePropertyChanging(ModusPropertyName);
                this.modus = value;
                this.RaisePropertyChanged(ModusPropertyName);
            }
        }

        public const string XmlTextPropertyName = "XmlText";
        /// <summary>
        /// Changing the XML also raises Status, IsActive and NextRunTime, so views re-read those
        /// values whenever the text changes.
        /// </summary>
        public string XmlText
        {
            get
            {
                return this.xmlText;
            }

            set
            {
                if (this.xmlText == value)
                {
                    return;
                }

                this.RaisePropertyChanging(XmlTextPropertyName);
                this.xmlText = value;
                RaisePropertyChanged(XmlTextPropertyName);
                RaisePropertyChanged("Status");
                RaisePropertyChanged("IsActive");
                RaisePropertyChanged("NextRunTime");
            }
        }

        public string NextRunTime
        {
            get
            {
                return "";
            }
        }

        private bool? isActive;
        /// <summary>
        /// The setter stores the value without raising any event; bound views pick up a change only
        /// when the XmlText setter raises IsActive. Null is a valid state of this nullable flag.
        /// </summary>
        public bool? IsActive
        {
            get
            {
                return isActive;
            }

            set
            {
                isActive = value;
            }
        }

        public const string PdfTemplatePropertyName = "PdfTemplate";
        public string PdfTemplate
        {
            get
            {
                return this.pdfTemplate;
            }

            set
            {
                if (this.pdfTemplate == value)
                {
                    return;
                }

                this.RaisePropertyChanging(PdfTemplatePropertyName);
                this.pdfTemplate = value;
                RaisePropertyChanged(PdfTemplatePropertyName);
            }
        }

        public const string HtmlTemplatePropertyName = "HtmlTemplate";
        public string HtmlTemplate
        {
            get
            {
                return this.htmlTemplate;
            }

            set
            {
                if (this.htmlTemplate == value)
                {
                    return;
                }

                this.RaisePropertyChanging(HtmlTemplatePropertyName);
                this.htmlTemplate = value;
                RaisePropertyChanged(HtmlTemplatePropertyName);
            }
        }

        public const string IsDirtyPropertyName = "IsDirty";
        /// <summary>
        /// Written by OnTaskIsDirtyChanged when a matching broadcast arrives; the public setter
        /// lets other code change it as well.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return this.isDirty;
            }

            set
            {
                if (this.isDirty == value)
                {
                    return;
                }

                this.RaisePropertyChanging(IsDirtyPropertyName);
                this.isDirty = value;
                this.RaisePropertyChanged(IsDirtyPropertyName);
            }
        }

        public const string LastExecutionDatePropertyName = "LastExecutionDate";
        public string LastExecutionDate
        {
            get
            {
                return this.lastExecutionDate;
            }

            set
            {
                if (this.lastExecutionDate == value)
                {
                    return;
                }

                this.RaisePropertyChanging(LastExecutionDatePropertyName);
                this.lastExecutionDate = value;
                this.RaisePropertyChanged(LastExecutionDatePropertyName);
            }
        }


        public const string IntervalValuePropertyName = "IntervalValue";
        /// <summary>
        /// Plain notifying property; no range check is applied, so zero or negative values are
        /// stored as given.
        /// </summary>
        public int IntervalValue
        {
            get
            {
                return this.intervalValue;
            }

            set
            {
                if (this.intervalValue == value)
                {
                    return;
                }

                this.RaisePropertyChanging(IntervalValuePropertyName);
                this.intervalValue = value;
                this.RaisePropertyChanged(IntervalValuePropertyName);
            }
        }

        public const string WithLegendPropertyName = "WithLegend";
        public bool WithLegend
        {
            get
            {
                return this.withLegend;
            }

            set
            {
                if (this.withLegend == value)
                {
                    return;
                }

                this.RaisePropertyChanging(WithLegendPropertyName);
                this.withLegend = value;
                this.RaisePropertyChanged(WithLegendPropertyName);
            }
        }

        public const string JoinTransferredCallsPropertyName = "JoinTransferredCalls";
        public bool JoinTransferredCalls
        {
            get
            {
                return this.joinTransferredCalls;
            }

            set
            {
                if (this.joinTransferredCalls == value)
                {
                    return;
                }

                this.RaisePropertyChanging(JoinTransferredCallsPropertyName);
                this.joinTransferredCalls = value;
                this.RaisePropertyChanged(JoinTransferredCallsPropertyName);
            }
        }

        /// <summary>
        /// Created on first read like the other commands and always executable; OnActivateTask does
        /// the work.
        /// </summary>
        public RelayCommand ActivateTaskCommand
        {
            get
            {
                return activateTaskCommand
                    ?? (activateTaskCommand = new RelayCommand(OnActivateTask));
            }
        }

        public RelayCommand DeactivateTaskCommand
        {
            get
            {
                return deactivateTaskCommand
                    ?? (deactivateTaskCommand = new RelayCommand(OnDeactivateTask));
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Broadcasts an activation request keyed by TaskId; this instance's own IsActive is not
        /// changed here, so any change must come back through a later assignment. For an unsaved
        /// task the TaskId sent is 0.
        /// </summary>
        private void OnActivateTask()
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new TaskChangeStautsArgs()
            {
                TaskId = this.TaskId,
                IsActive = true
            });
        }

        /// <summary>
        /// Same as OnActivateTask but with IsActive false.
        /// </summary>
        private void OnDeactivateTask()
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new TaskChangeStautsArgs()
            {
                TaskId = this.TaskId,
                IsActive = false
            });
        }

        /// <summary>
        /// Public, so it can be called directly as well as through SaveTaskCommand. The message
        /// carries id, name, creation date, range, range code and language id only; emails,
        /// subject, templates and the report options are not part of it. An unsaved task sends Id
        /// 0. Fields and properties are mixed in the initializer but hold the same values.
        /// </summary>
        public void OnSaveTask()
        {

            Messenger.Default.Send(new TaskAddedArgs()
            {
                Id = taskId,
                Name = taskName,
                CreationDate = this.CreationDate,
                Range = this.Range,
                RangeCode = this.rangeCode,
                LanguageId = this.langaugeId
            });
        }

        private void OnDeleteTask()
        {
            // SmartInspect enter and leave calls bracket the method at Debug level so the delete
            // path shows up in the log.
            Gurock.SmartInspect.SiAuto.Main.EnterMethod(Gurock.SmartInspect.Level.Debug, this, "OnDeleteTask");

            // Such a task has no database id, so it is identified only by its planner name and
            // removed without asking the user.
            if (taskId == 0) // New but not saved report
            {
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new DeleteNewTaskArgs()
                {
                    TaskName = nameInTaskPlanner
                });
            }
            else
            {
                // The modal dialog blocks until answered; only Yes sends the delete message, and
                // No leaves everything as it was.
                if (MessageBox.Show(RcProperties.Task_DeleteMessage_Confirm_Text, RcProperties.Task_DeleteMessage_Confirm_Caption,
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new DeleteTaskArgs()
                    {
                        TaskId = taskId,
                        TaskName = nameInTaskPlanner
                    });
                }
            }

            Gurock.SmartInspect.SiAuto.Main.LeaveMethod(Gurock.SmartInspect.Level.Debug, this, "OnDeleteTask");
        }

        /// <summary>
        /// Every instance gets every broadcast, so the id check picks the right one. Example: with
        /// tasks 5 and 7 loaded, a message with TaskId 7 and IsDirty true sets IsDirty only on task
        /// 7. Unsaved tasks all have id 0, so a message with TaskId 0 updates each of them.
        /// </summary>
        private void OnTaskIsDirtyChanged(TaskIsDirtyChangedArgs task)
        {
            if (taskId == task.TaskId)
            {
                this.IsDirty = task.IsDirty;
            }
        }

        #endregion

        #region helper methods

        /// <summary>
        /// Maps each of the ten known range codes to its localized label from the resources.
        /// Example: LastWeek returns the CalendarValue_LastWeek resource string.
        /// </summary>
        private string GetRangeCodeValue(Calendar.CalendarItemCode code)
        {
            switch (code)
            {
                case Calendar.CalendarItemCode.Today:
                    return RcProperties.CalendarValue_Today;

                case Calendar.CalendarItemCode.Yesterday:
                    return RcProperties.CalendarValue_Yesterday;

                case Calendar.CalendarItemCode.CurrentWeek:
                    return RcProperties.CalendarValue_CurrentWeek;

                case Calendar.CalendarItemCode.LastWeek:
                    return RcProperties.CalendarValue_LastWeek;

                case Calendar.CalendarItemCode.CurrentWorkingWeek:
                    return RcProperties.CalendarValue_CurrentWorkingWeek;

                case Calendar.CalendarItemCode.LastWorkingWeek:
                    return RcProperties.CalendarValue_LastWorkingWeek;

                case Calendar.CalendarItemCode.CurrentMonth:
                    return RcProperties.CalendarValue_CurrentMonth;

                case Calendar.CalendarItemCode.LastMonth:
                    return RcProperties.CalendarValue_LastMonth;

                case Calendar.CalendarItemCode.CurrentYear:
                    return RcProperties.CalendarValue_CurrentYear;

                case Calendar.CalendarItemCode.LastYear:
                    return RcProperties.CalendarValue_LastYear;

                // Any other code, including a value outside the enum's named members, yields an
                // empty string rather than an exception.
                default:
                    return string.Empty;
            }
        }

        #endregion

        public const string WithChartsPropertyName = "WithCharts";
        /// <summary>
        /// Declared after the helper region but follows the same notifying setter pattern; it
        /// starts true.
        /// </summary>
        public bool WithCharts
        { 
            get
            {
                return this.withCharts;
            }

            set
            {
                if (this.withCharts == value)
                {
                    return;
                }

                this.RaisePropertyChanging(WithChartsPropertyName);
                this.withCharts = value;
                this.RaisePropertyChanged(WithChartsPropertyName);
            }
        }
    }
}

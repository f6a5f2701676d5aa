using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using Gurock.SmartInspect;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.Calendar;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.CustomProperties;
using ReportingConfig.UI.Enums;
using ReportingConfig.UI.Helper;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels;
using ReportingConfig.UI.NorderiaHandling;
using System.Security;
using System.Runtime.CompilerServices;
using System.Xml;
using WpfComponentsvaldaNo.ProgressDialog;


namespace ReportingConfig.UI.ViewModels.UserControls
{
    /// <summary>
    /// This class contains properties that the Task User control can data bind to.
    /// </summary>
    public sealed partial class TaskViewModel : ViewModelBasevaldaNo, IDisposable
    {
        #region Constants
        /// <summary>
        /// The <see cref="PasswordSecured" /> property's name.
        /// </summary>
        public const string PasswordSecuredPropertyName = "PasswordSecured";

        /// <summary>
        /// The <see cref="SelectedCalendarValue" /> property's name.
        /// </summary>
        public const string SelectedCalendarValuePropertyName = "SelectedCalendarValue";

        /// <summary>
        /// The <see cref="IntervalValue" /> property's name.
        /// </summary>
        public const string IntervalValuePropertyName = "IntervalValue";

        /// <summary>
        /// The <see cref="ReportWithCharts" /> property's name.
        /// </summary>
        public const string ReportWithChartsPropertyName = "ReportWithCharts";

        /// <summary>
        /// The <see cref="DoDelete" /> property's name.
        /// </summary>
        public const string DoDeletePropertyName = "DoDelete";

        /// <summary>
        /// The <see cref="DoAnonymize" /> property's name.
        /// </summary>
        public const string DoAnonymizePropertyName = "DoAnonymize";

        /// <summary>
        /// The <see cref="ReportWithLegend" /> property's name.
        /// </summary>
        public const string ReportWithLegendPropertyName = "ReportWithLegend";

        /// <summary>
        /// The <see cref="JoinTransferredCalls" /> property's name.
        /// </summary>
        public const string JoinTransferredCallsPropertyName = "JoinTransferredCalls";

        /// <summary>
        /// The <see cref="ReportType" /> property's name.
        /// </summary>
        public const string ReportTypePropertyName = "ReportType";

        /// <summary>
        /// The <see cref="ReportId" /> property's name.
        /// </summary>
        public const string ReportIdPropertyName = "ReportId";

        /// <summary>
        /// The <see cref="TaskId" /> property's name.
        /// </summary>
        public const string TaskIdPropertyName = "TaskId";

        /// <summary>
        /// The <see cref="LanguageId" /> property's name.
        /// </summary>
        public const string LanguageIdPropertyName = "LanguageId";

        /// <summary>
        /// The <see cref="TaskName" /> property's name.
        /// </summary>
        public const string TaskNamePropertyName = "TaskName";

        /// <summary>
        /// The <see cref="CustomNamePrefix" /> property's name.
        /// </summary>
        public const string CustomNamePrefixPropertyName = "CustomNamePrefix";

        /// <summary>
        /// The <see cref="TaskEmails" /> property's name.
        /// </summary>
        public const string TaskEmailsPropertyName = "TaskEmails";

        /// <summary>
        /// The <see cref="TaskEmailSubject" /> property's name.
        /// </summary>
        public const string TaskEmailSubjectPropertyName = "TaskEmailSubject";

        /// <summary>
        /// The <see cref="NameInTaskPlanner" /> property's name.
        /// </summary>
        public const string NameInTaskPlannerPropertyName = "NameInTaskPlanner";

        /// <summary>
        /// The <see cref="SelectedRange" /> property's name.
        /// </summary>
        public const string SelectedRangePropertyName = "SelectedRange";

        /// <summary>
        /// The <see cref="CreationDate" /> property's name.
        /// </summary>
        public const string CreationDatePropertyName = "CreationDate";

        /// <summary>
        /// The <see cref="SelectedTrigger" /> property's name.
        /// </summary>
        public const string SelectedTriggerPropertyName = "SelectedTrigger";

        /// <summary>
        /// The <see cref="IsEditable" /> property's name.
        /// </summary>
        public const string IsEditablePropertyName = "IsEditable";

        /// <summary>
        /// The <see cref="IsDirty" /> property's name.
        /// </summary>
        public const string IsDirtyPropertyName = "IsDirty";

        /// <summary>
        /// The <see cref="IsTriggerDirty" /> property's name.
        /// </summary>
        public const string IsTriggerDirtyPropertyName = "IsTriggerDirty";

        /// <summary>
        /// The <see cref="IsColsPositionsDirty" /> property's name.
        /// </summary>
        public const string IsColsPositionsDirtyPropertyName = "IsColsPositionsDirty";

        /// <summary>
        /// The <see cref="IsSavable" /> property's name.
        /// </summary>
        public const string IsSavablePropertyName = "IsSavable";

        /// <summary>
        /// The <see cref="Modus" /> property's name.
        /// </summary>
        public const string ModusPropertyName = "Modus";

        /// <summary>
        /// The <see cref="XmlText" /> property's name.
        /// </summary>
        public const string XmlTextPropertyName = "XmlText";

        /// <summary>
        /// The <see cref="PdfTemplate" /> property's name.
        /// </summary>
        public const string PdfTemplatePropertyName = "PdfTemplate";

        /// <summary>
        /// The <see cref="HtmlTemplate" /> property's name.
        /// </summary>
        public const string HtmlTemplatePropertyName = "HtmlTemplate";

        /// <summary>
        /// The <see cref="ShowPassword" /> property's name.
        /// </summary>
        public const string ShowPasswordPropertyName = "ShowPassword";
        /// <summary>
        /// The <see cref="SelectedPdfTemplate" /> property's name.
        /// </summary>
        public const string SelectedPdfTemplatePropertyName = "SelectedPdfTemplate";

        /// <summary>
        /// The <see cref="SelectedHtmlTemplate" /> property's name.
        /// </summary>
        public const string SelectedHtmlTemplatePropertyName = "SelectedHtmlTemplate";
        #endregion //Constants

        #region Fields

        private readonly IReportConfigRepository reportConfigRepository;
        private SecureString passwordSecured;

        private RelayCommand addNewTriggerCommand;
        private RelayCommand editTriggerCommand;
        private RelayCommand saveTaskCommand;
        private RelayCommand resetCommand;
        private bool isReset;

        private readonly ObservableCollection<CalendarItem> calendarValues =
                                                  new ObservableCollection<CalendarItem>();
        private CalendarItem selectedCalendarValue;

        readonly ObservableCollection<string> ranges = new ObservableCollection<string>
        {
                "DayInHours",
                "WeekInDays",
                "MonthInDays",
                "YearInMonth"
            };
        /// <summary>
        /// The range used before any calendar choice or Reset.
        /// </summary>
        private string selectedRange = "DayInHours";

        private int reportId;

        private int taskId;
        private int languageId;

        private string taskName;
        private string customNamePrefix;
        private string taskEmails;
        private string taskEmailSubject;

        private string nameInTaskPlanner;

        private DateTime creationDate = DateTime.Today;

        private readonly ObservableCollection<Wrappers.Trigger> triggers = new ObservableCollection<Wrappers.Trigger>();
        private Wrappers.Trigger selectedTrigger;

        /// PDF/HTML-Templates ///
        private readonly ObservableCollection<ReportTemplateDto> pdfTemplates = new ObservableCollection<ReportTemplateDto>();
        private readonly ObservableCollection<ReportTemplateDto> htmlTemplates = new ObservableCollection<ReportTemplateDto>();

        private readonly List<string> toAddPdfTemplates = new List<string>();
        private readonly List<string> NotToAddPdfTemplates = new List<string>();

        private readonly List<string> toAddHtmlTemplates = new List<string>();
        readonly List<string> NotToAddHtmlTemplates = new List<string>();


        private bool showPassword;
        private bool reportWithCharts;
        private bool doDelete;
        private bool doAnonymize;
        private bool isEditable;
        private bool isDirty;
        private bool isTriggerDirty;
        private bool isColsPositionsDirty;
        private int numOfDirtyColumns;
        private int numOfAliases;
        private int intervalValue;
        private bool reportWithLegend;
        private bool joinTransferredCalls;
        /// <summary>
        /// A new instance starts in Edit mode.
        /// </summary>
        private Mode modus = Mode.Edit;

        private string xmlText;
        private string pdfTemplate;
        private string htmlTemplate;
        private string reportType = String.Empty;

        private RelayCommand checkNewPdfTemplateCommand;
        private ReportTemplateDto selectedPdfTemplate;

        private ReportTemplateDto selectedHtmlTemplate;
        private RelayCommand checkNewHtmlTemplateCommand;
        public string ReportName;
        #endregion //Fields

        #region Constructors
        /// <summary>
        /// Holds the state of one task at a time and exchanges everything else with other panels
        /// through the Messenger messages registered below.
        /// </summary>
        public TaskViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
            IsValidList= new ListProperty<bool>();
            // Adding, removing or replacing a validation entry re-announces IsSavable, which also
            // sends out the dirty state again.
            IsValidList.CollectionChanged += IsValidList_CollectionChanged;
            // Each handler is registered with this instance as recipient and runs on the thread
            // that sends the message.
            Messenger.Default.Register<NoTaskSelectedArgs>(this, OnNoTaskSelected);
            Messenger.Default.Register<SelectedTaskChangedArgs>(this, OnSelectedTaskChanged);
            Messenger.Default.Register<SelectedTaskChangingArgs>(this, OnSelectedTaskChanging);
            Messenger.Default.Register<NewTriggerAddedArgs>(this, OnNewTriggerAdded);
            Messenger.Default.Register<TriggerChangedArgs>(this, OnTriggerChanged);
            Messenger.Default.Register<ResetTaskPanelArgs>(this, OnResetTaskPanel);
            Messenger.Default.Register<DeleteTriggerArgs>(this, OnDeleteTrigger);
            Messenger.Default.Register<DeleteTaskArgs>(this, OnDeleteTaskCommand);
            Messenger.Default.Register<DeletingNewTaskArgs>(this, OnDeletingNewTask);
            Messenger.Default.Register<ColumnsDirtyChangedArgs>(this, OnColumnsDirtyChanged);
            Messenger.Default.Register<ColumnsAliasChangedArgs>(this, OnColumnsAliasChanged);
            Messenger.Default.Register<ColumnsPositionsSavedArgs>(this, OnColumnsPositionsSaved);
            Messenger.Default.Register<TaskLanguageChangedArgs>(this, OnTaskLanguageChanged);
            Messenger.Default.Register<CulturInfoChangedArgs>(this, OnCulturInfoChanged);
            Messenger.Default.Register<ColumnPositionChangedArgs>(this, OnColumnPositionChanged);
            Messenger.Default.Register<TaskStautsChangedArgs>(this, OnTaskStautsChanged);

            // The calendar entries are filled once here and again on every culture change.
            LoadCalendarValues();
        }

        private void IsValidList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(IsSavablePropertyName);
        }
        #endregion //Constructors

        /// Property Page Scheduling ///
        #region Properties
        /// <summary>
        /// Gets the HtmlTemplates property.
        /// </summary>
        public ObservableCollection<ReportTemplateDto> HtmlTemplates
        {
            get { return htmlTemplates; }
        }

        /// <summary>
        /// Sets and gets the PasswordSecured property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public SecureString PasswordSecured
        {
            get { return passwordSecured; }
            set
            {
                // This is a reference comparison. A different SecureString with the same content
                // counts as a change.
                if (passwordSecured == value)
                {
                    return;
                }

                RaisePropertyChanging(PasswordSecuredPropertyName);
                passwordSecured = value;
                RaisePropertyChanged(PasswordSecuredPropertyName);
            }
        }

        /// <summary>
        /// Gets the AddNewTriggerCommand.
        /// </summary>
        public RelayCommand AddNewTriggerCommand
        {
            get
            {
                    return addNewTriggerCommand
                        ?? (addNewTriggerCommand = new RelayCommand(OnAddNewTrigger));
            }
        }

        /// <summary>
        /// Gets the ResetCommand.
        /// </summary>
        public RelayCommand ResetCommand
        {
            get
            {
                return resetCommand
                    ?? (resetCommand = new RelayCommand(OnCancel));
            }
        }

        /// <summary>
        /// Gets the EditTriggerCommand.
        /// </summary>
        public RelayCommand EditTriggerCommand
        {
            get
            {
                return editTriggerCommand
                    ?? (editTriggerCommand = new RelayCommand(OnEditTrigger));
            }
        }

        /// <summary>
        /// Gets the SaveTaskCommand.
        /// </summary>
        public RelayCommand SaveTaskCommand
        {
            get
            {
                return saveTaskCommand
                    ?? (saveTaskCommand = new RelayCommand(OnSaveTaskCommand));
            }
        }

        /// <summary>
        /// Gets the CalendarValues property.
        /// </summary>
        public ObservableCollection<CalendarItem> CalendarValues
        {
            get { return calendarValues; }
        }

        /// <summary>
        /// Sets and gets the SelectedCalendarValue property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public CalendarItem SelectedCalendarValue
        {
            get
            {
                return selectedCalendarValue;
            }
            set
            {
                if (selectedCalendarValue == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedCalendarValuePropertyName);
                selectedCalendarValue = value;
                // Any change of selection marks the task dirty, including clearing it to null.
                IsDirty = true;
                // A null selection, or one with the Empty code, leaves SelectedRange as it is. Any
                // other code overwrites it with the range CalendarParser derives, and that
                // assignment marks the task dirty too.
                if (selectedCalendarValue != null && selectedCalendarValue.Code != CalendarItemCode.Empty)
                {
                    SelectedRange = CalendarParser.GetRange(selectedCalendarValue.Code);
                }
                RaisePropertyChanged(SelectedCalendarValuePropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the ReportId property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public Int32 ReportId
        {
            get { return reportId; }
            set
            {
                if (reportId == value)
                {
                    return;
                }

                RaisePropertyChanging(ReportIdPropertyName);
                reportId = value;
                RaisePropertyChanged(ReportIdPropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the ReportType property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public String ReportType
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

        /// <summary>
        /// Sets and gets the TaskId property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public Int32 TaskId
        {
            get { return taskId; }
            set
            {
                if (taskId == value)
                {
                    return;
                }

                RaisePropertyChanging(TaskIdPropertyName);
                taskId = value;
                RaisePropertyChanged(TaskIdPropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the LanguageId property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public Int32 LanguageId
        {
            get { return languageId; }
            set
            {
                if (languageId == value)
                {
                    return;
                }

                RaisePropertyChanging(LanguageIdPropertyName);
                languageId = value;
                RaisePropertyChanged(LanguageIdPropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the TaskName property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public String TaskName
        {
            get { return taskName; }
            set
            {
                // This compares the raw input with the stored, cleaned text. Example: after "a/b"
                // is stored as "ab", assigning "a/b" again passes this check and marks the task
                // dirty once more.
                if (taskName == value)
                {
                    return;
                }

                RaisePropertyChanging(TaskNamePropertyName);
                var invlChars = Regex.Escape(@"\/:*?""<>|");
                // The characters Windows does not allow in file names are removed, each escaped
                // for use inside the character class. Example: "a/b:c*" becomes "abc". The value
                // must not be null, because Regex.Replace throws ArgumentNullException.
                taskName = Regex.Replace(value, $"[{invlChars}]", "");
                IsDirty = true;
                RaisePropertyChanged(TaskNamePropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the CustomNamePrefix property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public String CustomNamePrefix
        {
            get { return customNamePrefix; }
            set
            {
                if (customNamePrefix == value)
                {
                    return;
                }

                RaisePropertyChanging(CustomNamePrefixPropertyName);
                customNamePrefix = value;
                IsDirty = true;
                RaisePropertyChanged(CustomNamePrefixPropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the TaskEmails property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public String TaskEmails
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
                IsDirty = true;
                RaisePropertyChanged(TaskEmailsPropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the TaskEmailSubject property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public String TaskEmailSubject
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
                IsDirty = true;
                RaisePropertyChanged(TaskEmailSubjectPropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the NameInTaskPlanner property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public String NameInTaskPlanner
        {
            get { return nameInTaskPlanner; }
            set
            {
                if (nameInTaskPlanner == value)
                {
                    return;
                }

                RaisePropertyChanging(NameInTaskPlannerPropertyName);
                nameInTaskPlanner = value;
                RaisePropertyChanged(NameInTaskPlannerPropertyName);
            }
        }

        /// <summary>
        /// Gets the Ranges property.
        /// </summary>
        public ObservableCollection<string> Ranges
        {
            get { return ranges; }
        }

        /// <summary>
        /// Sets and gets the SelectedRange property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public String SelectedRange
        {
            get { return selectedRange; }
            set
            {
                if (selectedRange == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedRangePropertyName);
                selectedRange = value;
                IsDirty = true;
                RaisePropertyChanged(SelectedRangePropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the CreationDate property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public DateTime CreationDate
        {
            get { return creationDate; }
            set
            {
                if (creationDate == value)
                {
                    return;
                }

                RaisePropertyChanging(CreationDatePropertyName);
                creationDate = value;
                IsDirty = true;
                RaisePropertyChanged(CreationDatePropertyName);
            }
        }

        /// <summary>
        /// Gets the Triggers property.
        /// </summary>
        public ObservableCollection<Wrappers.Trigger> Triggers
        {
            get { return triggers; }
        }

        /// <summary>
        /// Sets and gets the SelectedTrigger property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public Wrappers.Trigger SelectedTrigger
        {
            get { return selectedTrigger; }
            set
            {
                if (selectedTrigger == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedTriggerPropertyName);
                selectedTrigger = value;
                RaisePropertyChanged(SelectedTriggerPropertyName);
            }
        }

        /// <summary>
        /// Gets the PdfTemplates property.
        /// </summary>
        public ObservableCollection<ReportTemplateDto> PdfTemplates
        {
            get { return pdfTemplates; }
        }

        /// <summary>
        /// Sets and gets the SelectedPdfTemplate property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public ReportTemplateDto SelectedPdfTemplate
        {
            get { return selectedPdfTemplate; }
            set
            {
                if (selectedPdfTemplate == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedPdfTemplatePropertyName);
                selectedPdfTemplate = value;
                RaisePropertyChanged(SelectedPdfTemplatePropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the SelectedHtmlTemplate property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public ReportTemplateDto SelectedHtmlTemplate
        {
            get { return selectedHtmlTemplate; }
            set
            {
                if (selectedHtmlTemplate == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedHtmlTemplatePropertyName);
                selectedHtmlTemplate = value;
                RaisePropertyChanged(SelectedHtmlTemplatePropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the IsEditable property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public bool IsEditable
        {
            get
            {
                // True only when the global execution mode is at least Edit and the local flag is
                // set. The setter compares only the local flag, so the getter can return false
                // while the field is true.
                return ExecutionModusSpecifier.ExecModus >= ExecutionModus.Edit && isEditable;
            }
            set
            {
                if (isEditable == value)
                {
                    return;
                }

                RaisePropertyChanging(IsEditablePropertyName);
                isEditable = value;
                RaisePropertyChanged(IsEditablePropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the IsDirty property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public bool IsDirty
        {
            get { return isDirty; }
            set
            {
                if (isDirty == value)
                {
                    return;
                }

                RaisePropertyChanging(IsDirtyPropertyName);
                isDirty = value;
                RaisePropertyChanged(IsDirtyPropertyName);
                // The dirty flags feed IsSavable, so it is re-announced here, which also sends out
                // the dirty state.
                RaisePropertyChanged(IsSavablePropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the IsTriggerDirty property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public bool IsTriggerDirty
        {
            get { return isTriggerDirty; }
            set
            {
                if (isTriggerDirty == value)
                {
                    return;
                }

                RaisePropertyChanging(IsTriggerDirtyPropertyName);
                isTriggerDirty = value;
                RaisePropertyChanged(IsTriggerDirtyPropertyName);
                RaisePropertyChanged(IsSavablePropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the IsColsPositionsDirty property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public bool IsColsPositionsDirty
        {
            get { return isColsPositionsDirty; }
            set
            {
                if (isColsPositionsDirty == value)
                {
                    return;
                }

                RaisePropertyChanging(IsColsPositionsDirtyPropertyName);
                isColsPositionsDirty = value;
                RaisePropertyChanged(IsColsPositionsDirtyPropertyName);
                RaisePropertyChanged(IsSavablePropertyName);
            }
        }

        /// <summary>
        /// Gets the IsSavable property.
        /// </summary>
        public bool IsSavable
        {
            get
            {
                bool isEqualToDirty=false;
                if (Modus == Mode.Add)
                {
                    isEqualToDirty = true;
                }
                else
                {
                    // In Add mode a task counts as changed from the start, so only validity
                    // decides. In Edit mode any one of five sources makes it savable: the three
                    // dirty flags, a positive dirty-column count or a positive alias count.
                    // Example: with only numOfAliases = 2 and every validation entry true, the
                    // result is true.
                    isEqualToDirty = IsDirty || IsTriggerDirty || IsColsPositionsDirty || numOfDirtyColumns > 0 || numOfAliases > 0;
                }
                return IsValid && isEqualToDirty;
            }
        }
        /// <summary>
        /// Gets the IsValidList property.
        /// </summary>
        public ListProperty<bool> IsValidList { get; private set; }
        /// <summary>
        /// Gets the IsValid property.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // All returns true on an empty list, so a task with no validation entries counts
                // as valid.
                return IsValidList.All(e => e);
            }
        }

        /// <summary>
        /// Sets and gets the Modus property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public Mode Modus
        {
            get { return modus; }
            set
            {
                if (modus == value)
                {
                    return;
                }

                RaisePropertyChanging(ModusPropertyName);
                modus = value;
                RaisePropertyChanged(ModusPropertyName);
                // Add mode ignores the dirty flags, so IsSavable is re-announced on every mode
                // change.
                RaisePropertyChanged(IsSavablePropertyName);
            }
        }


        /// <summary>
        /// Sets and gets the XmlText property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string XmlText
        {
            get { return xmlText; }
            set
            {
                if (xmlText == value)
                {
                    return;
                }

                RaisePropertyChanging(XmlTextPropertyName);
                xmlText = value;
                RaisePropertyChanged(XmlTextPropertyName);
            }
        }

        /// <summary>
        /// Gets the AllEmails property.
        /// </summary>
        readonly private ObservableCollection<string> allEmails = new ObservableCollection<string>();
        public ObservableCollection<string> AllEmails
        {
            get
            {
                    return allEmails;
            }
        }

        /// <summary>
        /// Sets and gets the PdfTemplate property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string PdfTemplate
        {
            get { return pdfTemplate; }
            set
            {
                if (pdfTemplate == value)
                {
                    return;
                }

                RaisePropertyChanging(PdfTemplatePropertyName);
                pdfTemplate = value;
                IsDirty = true;
                RaisePropertyChanged(PdfTemplatePropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the HtmlTemplate property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string HtmlTemplate
        {
            get { return htmlTemplate; }
            set
            {
                if (htmlTemplate == value)
                {
                    return;
                }

                RaisePropertyChanging(HtmlTemplatePropertyName);
                htmlTemplate = value;
                IsDirty = true;
                RaisePropertyChanged(HtmlTemplatePropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the ShowPassword property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public bool ShowPassword
        {
            get { return showPassword; }
            set
            {
                if (showPassword == value)
                {
                    return;
                }

                RaisePropertyChanging(ShowPasswordPropertyName);
                showPassword = value;
                RaisePropertyChanged(ShowPasswordPropertyName);
                // HidePassword is derived from ShowPassword and has no setter, so its change is
                // announced here.
                RaisePropertyChanged("HidePassword");
            }
        }

        /// <summary>
        /// Gets the HidePassword property.
        /// </summary>
        public bool HidePassword
        {
            get { return !ShowPassword; }
        }
        /// <summary>
        /// Gets the CheckNewPdfTemplateCommand.
        /// </summary>
        public RelayCommand CheckNewPdfTemplateCommand
        {
            get
            {
                return checkNewPdfTemplateCommand
                    ?? (checkNewPdfTemplateCommand = new RelayCommand(OnCheckNewPdfTemplate));
            }
        }

        /// <summary>
        /// Gets the CheckNewHtmlTemplateCommand.
        /// </summary>
        public RelayCommand CheckNewHtmlTemplateCommand
        {
            get
            {
                return checkNewHtmlTemplateCommand
                    ?? (checkNewHtmlTemplateCommand = new RelayCommand(OnCheckNewHtmlTemplate));
            }
        }

        #endregion //Properties

        #region Public Member Methods

        /// <summary>
        /// Releases all the resources
        /// </summary>
        public void Dispose()
        {
            // Only the SecureString is disposed here.
            PasswordSecured?.Dispose();
        }
        #endregion

        #region Protected Member Methods

        // Just to avoid too much method invocations per Main .Lucky me ... 
        protected override void RaisePropertyChanged(string propertyName)
        {
            // Every IsSavable notification is also sent out as TaskIsDirtyChangedArgs with the
            // current taskId and IsSavable value. Any setter or handler that raises IsSavable
            // therefore also informs other listeners. Setting a backing field without raising
            // IsSavable leaves those listeners with the old state.
            base.RaisePropertyChanged(propertyName);
            if (propertyName.Equals(IsSavablePropertyName))
            {
                Messenger.Default.Send(new TaskIsDirtyChangedArgs
                {
                    TaskId = taskId,
                    IsDirty = IsSavable
                });
            }
        }
        #endregion

        #region Private Member Methods

        private void OnSaveTaskCommand()
        {
            RaiseWorkStartedEvent();
            // The progress dialog texts depend on whether the task is new or already exists.
            if (Modus == Mode.Add)
            {
                ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_CreateNewTask;
                ProgressDialogVm.ProgressMessage = string.Format(RcLocalization.ProgressDialog_ProgressMessage_CreateNewTask, TaskName);
            }
            else
            {
                ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_SaveTask;
                ProgressDialogVm.ProgressMessage = string.Format(RcLocalization.ProgressDialog_ProgressMessage_SaveTask, TaskName);
            }

            // The save runs on a thread-pool thread. The continuation runs on the synchronization
            // context captured at this call, so this method has to be entered on the UI thread for
            // the message box and the property updates to run there.
            var task = Task.Factory.StartNew(OnSaveTask);
            task.ContinueWith(t =>
            {
                RaiseWorkEndedEvent();
                // A faulted task exposes an AggregateException, and only the message of its inner
                // exception is shown.
                if (t.Exception != null)
                {
                    MessageBox.Show(t.Exception.InnerException.Message,
                        RcLocalization.Task_Creation_Error, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    // Modus is read when the save has finished, not when it started. Only in Edit
                    // mode are templates and triggers reloaded and IsDirty cleared. This
                    // continuation does not touch IsTriggerDirty or the column counters.
                    if (Modus == Mode.Edit)
                    {
                        LoadPdfTemplates();
                        LoadHtmlTemplates();
                        IsDirty = false;
                        SiAuto.Main.LogMessage("Reloading triggers from DB...");
                        // LoadTaskTriggers clears and refills Triggers from XmlText and writes the
                        // rewritten XML back to the repository.
                        LoadTaskTriggers();
                        SiAuto.Main.LogMessage("Tasks have been reloaded from DB successfully.");
                    }
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void OnColumnsPositionsSaved(ColumnsPositionsSavedArgs column)
        {
            if (taskId == column.TaskId)
            {
                // The field is set directly, so only IsSavable is re-announced (and its dirty
                // state sent out), not IsColsPositionsDirty. Messages for other task ids are
                // ignored.
                isColsPositionsDirty = false;
                RaisePropertyChanged(IsSavablePropertyName);
            }
        }

        private void OnTaskStautsChanged(TaskStautsChangedArgs task)
        {
            // The new wrappers are collected in a separate list first because Triggers cannot
            // change while it is being enumerated; doing so would throw InvalidOperationException.
            var triggers = new List<Wrappers.Trigger>();
            foreach (var triggerDTO in this.Triggers)
            {
                // Microsoft.Win32.TaskScheduler.Trigger does not have a cloning method
                var trigger = triggerDTO.GetOriginal();
                // Every trigger takes the task's new active state and then gets a fresh wrapper.
                trigger.Enabled = task.IsActive;
                triggers.Add(new Wrappers.Trigger(trigger));
            }
            // Clearing and refilling the collection lets bound views pick up the new wrapper
            // instances.
            this.Triggers.Clear();
            foreach (var triggerDTO in triggers)
            {
                this.Triggers.Add(triggerDTO);
            }
            // A status change is saved at once, with no confirmation. IsTriggerDirty is set before
            // the save so that the Edit-mode IsSavable reports a pending change.
            IsTriggerDirty = true;
            OnSaveTaskCommand();
        }

        private void OnColumnPositionChanged(ColumnPositionChangedArgs columnPosition)
        {
            // Column moves count only for a task that already has an id; with TaskId 0 they are
            // ignored.
            if (TaskId > 0)
            {
                IsColsPositionsDirty = true;
            }
        }

        private void OnCulturInfoChanged(CulturInfoChangedArgs cultureInfo)
        {
            // Reloads the calendar entries with the new culture's texts.
            LoadCalendarValues();
        }

        private void OnTaskLanguageChanged(TaskLanguageChangedArgs language)
        {
            // The LanguageId setter does not mark the task dirty, so this handler does, even when
            // the id is unchanged.
            LanguageId = language.LanguageId;
            IsDirty = true;
        }

        private void OnColumnsAliasChanged(ColumnsAliasChangedArgs columns)
        {
            // Matched by task id. The count replaces the previous value rather than adding to it.
            if (taskId == columns.TaskId)
            {
                numOfAliases = columns.NumOfAliases;
                RaisePropertyChanged(IsSavablePropertyName);
            }
        }
        
        private void OnColumnsDirtyChanged(ColumnsDirtyChangedArgs columnsDirtyChangedArgs)
        {
            // Matched by report id, not task id. The count replaces the previous value.
            if (columnsDirtyChangedArgs.ReportId == reportId)
            {
                numOfDirtyColumns = columnsDirtyChangedArgs.NumOfDirtyColumns;
                RaisePropertyChanged(IsSavablePropertyName);
            }
        }

        private void OnTriggerChanged(TriggerChangedArgs trigger)
        {
            // Remove returns false when the old wrapper is not in the list. The new one is always
            // appended, so an edited trigger moves to the end of the list.
            Triggers.Remove(trigger.OldTrigger);
            Triggers.Add(trigger.NewTrigger);
            SelectedTrigger = trigger.NewTrigger;
            IsTriggerDirty = true;
        }

        private void OnDeletingNewTask(DeletingNewTaskArgs task)
        {
            // The task is matched by its Task Scheduler name, not by id. Clearing both flags and
            // switching to Edit keeps OnSelectedTaskChanging from asking to create it.
            if (nameInTaskPlanner.Equals(task.TaskName))
            {
                IsDirty = false;
                IsTriggerDirty = false;
                Modus = Mode.Edit;
            }
        }


        private void OnDeleteTaskCommand(DeleteTaskArgs taskArgs)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnDeleteTaskCommand");
            RaiseWorkStartedEvent();

            ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_DeleteTask;
            ProgressDialogVm.ProgressMessage = string.Format(RcLocalization.ProgressDialog_ProgressMessage_DeleteTask, taskArgs.TaskName);

            // The deletion runs in the background, and the continuation runs on the UI context
            // captured here.
            var task = Task.Factory.StartNew(()=> OnDeleteTask(taskArgs));
            task.ContinueWith(t =>
            {
                RaiseWorkEndedEvent();
                if (t.Exception == null)
                {
                    // On success, all five sources of IsSavable are cleared before TaskDeletedArgs
                    // goes out. The two counters are set directly and raise nothing themselves.
                    IsDirty = false;
                    IsTriggerDirty = false;
                    IsColsPositionsDirty = false;
                    numOfDirtyColumns = 0;
                    numOfAliases = 0;
                    // The name is read when the deletion finishes, so it is whatever
                    // NameInTaskPlanner holds at that moment.
                    Messenger.Default.Send(new TaskDeletedArgs
                    {
                        TaskId = taskArgs.TaskId,
                        TaskName = this.NameInTaskPlanner
                    });
                }
                else
                {
                    MessageBox.Show(t.Exception.InnerException.Message,
                        RcLocalization.ProgressDialog_Title_DeleteReport, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
            // This is logged as soon as the work is queued; the deletion itself finishes later.
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnDeleteTaskCommand");
        }

        private void OnDeleteTask(DeleteTaskArgs task)
        {
            // The Windows Task Scheduler entry is removed first and the database row second. If
            // the first step throws, the repository is never asked to delete.
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnDeleteTask");

            //Delete task from Windows Task Scheduler
            NorderiaHandler.DeleteNorderiaTask(this.NameInTaskPlanner);
            // Deletion from DB
            var configValue = Configurator.GetConfigItem("DeletePermanently", "");
            // A missing or empty "DeletePermanently" setting means false. bool.Parse accepts only
            // "true" or "false" in any letter case. Any other text throws FormatException, which
            // ends in the error message box of OnDeleteTaskCommand.
            var deletePermanently = !string.IsNullOrEmpty(configValue) && bool.Parse(configValue);

            reportConfigRepository.DeleteTask(task.TaskId, deletePermanently);
            SiAuto.Main.LogMessage(task.TaskName + "(Id: " + task.TaskId.ToString() + ") has been deleted from DB.");

            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnDeleteTask");
        }


        /// <summary>
        /// OnSelectedTaskChanging method ensures that, if there are some unsaved changes
        /// to the (currently) selected task, the user is asked whether
        /// changes should be saved or not.
        /// </summary>
        /// <param name="task">SelectedTaskChangingArgs object</param>
        private void OnSelectedTaskChanging(SelectedTaskChangingArgs task)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnSelectedTaskChanging");

            // A prompt appears only when IsSavable is true; otherwise the switch goes ahead
            // without asking.
            if (IsSavable)
            {
                SiAuto.Main.LogMessage("Changes have been occurred to the selected task.");
                string messageBoxText;
                string messageBoxCaption;

                if (Modus == Mode.Add)
                {
                    SiAuto.Main.LogMessage("The task is a new task (i.e., it has not been saved yet). Ask the user whether she wants to create the task.");
                    messageBoxText = RcLocalization.Task_CreateMessage_Confirm_Text;
                    messageBoxCaption = RcLocalization.Task_CreateMessage_Confirm_Caption;
                }
                else
                {
                    SiAuto.Main.LogMessage("The task is an already existing task. Ask the user whether shes wants to save the changes.");
                    // For an existing task, a switch to a target with id 0 (the id Reset assigns)
                    // returns here without a prompt, and the pending changes stay in place.
                    if (task.TaskId == 0)
                    {
                        return;
                    }

                    messageBoxText = RcLocalization.Task_SaveChanges_Confirm_Text;
                    messageBoxCaption = RcLocalization.Task_SaveChanges_Confirm_Caption;
                }

                var msgBoxResult = MessageBox.Show(messageBoxText, messageBoxCaption, MessageBoxButton.YesNo, MessageBoxImage.Question);

                if (msgBoxResult == MessageBoxResult.Yes)
                {
                    SiAuto.Main.LogMessage("The user wants to create/save changes to the task.");
                    // The save runs in the background, so this handler returns before the save
                    // completes.
                    OnSaveTaskCommand();
                }
                else
                {
                    SiAuto.Main.LogMessage("The user doesn't want to create/save changes to the task.");
                    if (Modus == Mode.Add)
                    {
                        SiAuto.Main.LogMessage("Throwing the new task...");
                        Modus = Mode.Edit; // To avoid MessageBox from another callee of this method
                        // Sending TaskDeletedArgs with the current id and planner name lets
                        // listeners drop the unsaved task.
                        Messenger.Default.Send(new TaskDeletedArgs
                        {
                            TaskId = taskId,
                            TaskName = nameInTaskPlanner
                        });
                    }
                    else
                    {
                        // OnCancel acts only when IsDirty is set.
                        OnCancel();
                    }
                }
            }
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnSelectedTaskChanging");
        }


        private void OnDeleteTrigger(DeleteTriggerArgs trigger)
        {
            // A trigger that is not in the list is ignored, but the task is still marked
            // trigger-dirty.
            Triggers.Remove(trigger.Trigger);
            IsTriggerDirty = true;
        }

        /// <summary>
        /// OnResetTaskPanel method handles sets all the properties
        /// of this viewmodel to its default values.
        /// </summary>
        /// <param name="obj">obj hold all needed properties for resetting</param>
        private void OnResetTaskPanel(ResetTaskPanelArgs obj)
        {
            // Unlike OnNoTaskSelected, this leaves IsEditable as it is.
            Reset();
        }


        /// <summary>
        /// OnNoTaskSelected method handles setting all the properties
        /// of this viewmodel to its default and disables it.
        /// </summary>
        /// <param name="obj">NoTaskSelectedArgs object</param>
        private void OnNoTaskSelected(NoTaskSelectedArgs obj)
        {
            // Unlike OnResetTaskPanel, this also turns editing off.
            IsEditable = false;
            Reset();
        }

        #region Added with development of 2.X.X

        private void LoadAllEmails()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadAllEmails");
            List<string> allemails = reportConfigRepository.GetAllEmails();
            AllEmails.Clear();
            foreach (string email in allemails)
            {
                AllEmails.Add(email.Trim());
            }
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadAllEmails");
        }

        /// <summary>
        /// Implements LoadTaskTriggers.
        /// </summary>
        private void LoadTaskTriggers()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadTaskTriggers");

            // The list is cleared first, so with no XML it stays empty.
            Triggers.Clear();
            if (!string.IsNullOrEmpty(XmlText))
            {
                // The whole view model is passed in to build the definition.
                var taskDefinition = NorderiaHandler.XmlToNorderiaTaskDefinition(this);
                XmlText = taskDefinition.XmlText; // to remove the LogonType tag which produces an exception
                reportConfigRepository.UpdateTaskXmlText(TaskId, XmlText); // Save the ValidateOnShow() impact
                foreach (var trigger in taskDefinition.Triggers)
                {
                    SiAuto.Main.LogObject("trigger", trigger);
                    Triggers.Add(new Wrappers.Trigger(trigger));
                }
            }
            else
            {
                SiAuto.Main.LogMessage("No triggers to load.");
            }

            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadTaskTriggers");
        }

        #endregion


        /// <summary>
        /// OnNewTriggerAdded is a MVVM Light Toolkit Messenger handler method.
        /// Triggers get updated when they are added.
        /// </summary>
        /// <param name="newTrigger">NewTriggerAddedArgs object </param>
        private void OnNewTriggerAdded(NewTriggerAddedArgs newTrigger)
        {
            // A new trigger is appended and becomes the selection.
            Triggers.Add(newTrigger.NewTrigger);
            SelectedTrigger = newTrigger.NewTrigger;
            IsTriggerDirty = true;
        }

        /// <summary>
        /// OnAddNewTrigger method sends a message to register a new
        /// Trigger in the Task Scheduler.
        /// </summary>
        private void OnAddNewTrigger()
        {
            // This only sends the request; the Triggers list is not changed here.
            Messenger.Default.Send(new TaskSchedulerShowArgs
            {
                TaskName = taskName,
                SelectedCalendarValue = selectedCalendarValue
            });
        }

        /// <summary>
        /// OnEditTrigger method sends a message to edit the selected trigger.
        /// </summary>
        private void OnEditTrigger()
        {
            // Without a selected trigger, the command does nothing.
            if (selectedTrigger != null)
            {
                Messenger.Default.Send(new TaskSchedulerEditArgs
                {
                    TaskName = taskName,
                    Trigger = selectedTrigger
                });
            }
        }

        /// <summary>
        /// OnCancel method.
        /// </summary>
        private void OnCancel()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnCancel");

            // Nothing happens unless IsDirty or IsTriggerDirty is set. Then every change source is cleared
            // before ReloadTaskArgs is sent. The counters and the column flag are set directly and
            // raise nothing.
            if (IsDirty || IsTriggerDirty)
            {
                IsDirty = false;
                IsTriggerDirty = false;
                numOfDirtyColumns = 0;
                numOfAliases = 0;
                isColsPositionsDirty = false;
                Messenger.Default.Send(new ReloadTaskArgs
                {
                    TaskId = taskId,
                    TaskName = nameInTaskPlanner,
                    Modus = modus
                });
            }
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnCancel");
        }

        /// <summary>
        /// Reset method discards all changes to the selected task.
        /// </summary>
        private void Reset()
        {
            isReset = true;

            TaskId = 0;
            LanguageId = 0;

            // These are property setters, so each raises change notifications and several of them
            // mark IsDirty. The dirty flags are cleared further down, after these assignments.
            TaskName = string.Empty;
            NameInTaskPlanner = string.Empty;

            CreationDate = DateTime.Now;

            // With null, the calendar setter skips range derivation, so SelectedRange is cleared
            // explicitly on the next line.
            SelectedCalendarValue = null;
            SelectedRange = null;

            TaskEmails = string.Empty;
            TaskEmailSubject = string.Empty;
            XmlText = string.Empty;
            PdfTemplate = string.Empty;
            HtmlTemplate = string.Empty;

            Triggers.Clear();

            PdfTemplates.Clear();
            toAddPdfTemplates.Clear();
            NotToAddPdfTemplates.Clear();

            HtmlTemplates.Clear();
            toAddHtmlTemplates.Clear();
            NotToAddHtmlTemplates.Clear();

            // This is cleared only after the setters above have marked the task dirty; moving it
            // higher would leave IsDirty true.
            IsDirty = false;
            IsTriggerDirty = false;
            // The counters are set directly. IsColsPositionsDirty on the next line raises
            // IsSavable if its value changes.
            numOfDirtyColumns = 0;
            numOfAliases = 0;
            IsColsPositionsDirty = false;

            isReset = false;

            // Defaults for a cleared panel: interval 60, with legend and joined transferred calls
            // switched on.
            IntervalValue = 60;
            ReportWithLegend = true;
            JoinTransferredCalls = true;
            IsDirty = false;
        }

        /// <summary>
        /// Implements LoadCalendarValues.
        /// </summary>
        private void LoadCalendarValues()
        {
            // The list is rebuilt on every culture change so the items carry the current localized
            // texts. Entries with the Custom code and empty text sit between each pair.
            CalendarValues.Clear();

            CalendarValues.Add(new CalendarItem(RcLocalization.CalendarValue_Today, CalendarItemCode.Today));
            CalendarValues.Add(new CalendarItem(RcLocalization.CalendarValue_Yesterday, CalendarItemCode.Yesterday));
           
                CalendarValues.Add(new CalendarItem(string.Empty, CalendarItemCode.Custom));

            CalendarValues.Add(new CalendarItem(RcLocalization.CalendarValue_CurrentWeek, CalendarItemCode.CurrentWeek));
            CalendarValues.Add(new CalendarItem(RcLocalization.CalendarValue_LastWeek, CalendarItemCode.LastWeek));
           
                CalendarValues.Add(new CalendarItem(string.Empty, CalendarItemCode.Custom));

            CalendarValues.Add(new CalendarItem(RcLocalization.CalendarValue_CurrentWorkingWeek, CalendarItemCode.CurrentWorkingWeek));
            CalendarValues.Add(new CalendarItem(RcLocalization.CalendarValue_LastWorkingWeek, CalendarItemCode.LastWorkingWeek));
         
                CalendarValues.Add(new CalendarItem(string.Empty, CalendarItemCode.Custom));

            CalendarValues.Add(new CalendarItem(RcLocalization.CalendarValue_CurrentMonth, CalendarItemCode.CurrentMonth));
            CalendarValues.Add(new CalendarItem(RcLocalization.CalendarValue_LastMonth, CalendarItemCode.LastMonth));
           
                CalendarValues.Add(new CalendarItem(string.Empty, CalendarItemCode.Custom));

            CalendarValues.Add(new CalendarItem(RcLocalization.CalendarValue_CurrentYear, CalendarItemCode.CurrentYear));
            CalendarValues.Add(new CalendarItem(RcLocalization.CalendarValue_LastYear, CalendarItemCode.LastYear));
        }
        #region Task Configuration

        public bool ReportWithCharts
        {
            get { return reportWithCharts; }
            set
            {
                if (reportWithCharts == value)
                {
                    return;
                }

                RaisePropertyChanging(ReportWithChartsPropertyName);
                reportWithCharts = value;
                IsDirty = true;
                RaisePropertyChanged(ReportWithChartsPropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the DoDelete property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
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
                IsDirty = true;
                RaisePropertyChanged(DoDeletePropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the DoAnonymize property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public bool DoAnonymize
        {
            get { return doAnonymize; }
            set
            {
                if (doAnonymize == value)
                {
                    return;
                }

                RaisePropertyChanging(DoAnonymizePropertyName);
                doAnonymize = value;
                IsDirty = true;
                RaisePropertyChanged(DoAnonymizePropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the IntervalValue property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public Int32 IntervalValue
        {
            get { return intervalValue; }
            set
            {
                if (intervalValue == value)
                {
                    return;
                }

                RaisePropertyChanging(IntervalValuePropertyName);
                intervalValue = value;
                IsDirty = true;
                RaisePropertyChanged(IntervalValuePropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the ReportWithLegend property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public bool ReportWithLegend
        {
            get { return reportWithLegend; }
            set
            {
                if (reportWithLegend == value)
                {
                    return;
                }

                RaisePropertyChanging(ReportWithLegendPropertyName);
                reportWithLegend = value;
                IsDirty = true;
                RaisePropertyChanged(ReportWithLegendPropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the JoinTransferredCalls property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public bool JoinTransferredCalls
        {
            get { return joinTransferredCalls; }
            set
            {
                if (joinTransferredCalls == value)
                {
                    return;
                }

                RaisePropertyChanging(JoinTransferredCallsPropertyName);
                joinTransferredCalls = value;
                IsDirty = true;
                RaisePropertyChanged(JoinTransferredCallsPropertyName);
            }
        }
        #endregion
        #endregion

    }
}

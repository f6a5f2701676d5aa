/*
 * Holds one report task's fields, template choices and schedule triggers for an editing panel, and
 * tracks whether anything needs saving. Other view models drive it through Messenger messages
 * registered in the constructor. Selecting a task fills every field, then reloads templates,
 * e-mail suggestions and, in ADMIN mode, triggers, and finally clears the IsDirty flag that the
 * setters raised along the way. Edits set IsDirty, IsTriggerDirty or the column counters;
 * IsSavable combines them with IsValidList, and each IsSavable notification is also broadcast as
 * TaskIsDirtyChangedArgs. Saving runs OnSaveTask on a worker thread, which writes the row,
 * rebuilds and stores the definition XML through NorderiaHandler, and then finishes on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using Microsoft.Win32.TaskScheduler;
using ReportingConfig.Calendar;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.Exceptions;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.CustomProperties;
using ReportingConfig.UI.Enums;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.NorderiaHandling;
using WpfComponentsvaldaNo.ProgressDialog;
using Task = System.Threading.Tasks.Task;
using Trigger = ReportingConfig.UI.Wrappers.Trigger;

namespace ReportingConfig.UI.ViewModels.UserControls
{
	/// <summary>
	/// State lives in plain fields behind notifying properties. Some fields are also written
	/// directly (isTriggerDirty, isColsPositionsDirty, numOfDirtyColumns, numOfAliases), which
	/// raises no notification, so code that writes them must raise IsSavable itself if the save
	/// state should refresh.
	/// </summary>
	public sealed class TaskViewModel : ViewModelBasevaldaNo, IDisposable
	{
		/// <summary>
		/// These strings are passed to RaisePropertyChanging and RaisePropertyChanged, and the
		/// override compares against IsSavablePropertyName. Each must equal its property's name, or
		/// WPF bindings on that property are not notified.
		/// </summary>
		public const string PasswordSecuredPropertyName = "PasswordSecured";
		public const string SelectedCalendarValuePropertyName = "SelectedCalendarValue";
		public const string IntervalValuePropertyName = "IntervalValue";
		public const string ReportWithLegendPropertyName = "ReportWithLegend";
		public const string JoinTransferredCallsPropertyName = "JoinTransferredCalls";
		public const string ReportIdPropertyName = "ReportId";
		public const string TaskIdPropertyName = "TaskId";
		public const string LanguageIdPropertyName = "LanguageId";
		public const string TaskNamePropertyName = "TaskName";
		public const string TaskEmailsPropertyName = "TaskEmails";
		public const string NameInTaskPlannerPropertyName = "NameInTaskPlanner";
		public const string SelectedRangePropertyName = "SelectedRange";
		public const string CreationDatePropertyName = "CreationDate";
		public const string SelectedTriggerPropertyName = "SelectedTrigger";
		public const string IsEditablePropertyName = "IsEditable";
		public const string IsDirtyPropertyName = "IsDirty";
		public const string IsTriggerDirtyPropertyName = "IsTriggerDirty";
		public const string IsColsPositionsDirtyPropertyName = "IsColsPositionsDirty";
		public const string IsSavablePropertyName = "IsSavable";
		public const string ModusPropertyName = "Modus";
		public const string XmlTextPropertyName = "XmlText";
		public const string PdfTemplatePropertyName = "PdfTemplate";
		public const string HtmlTemplatePropertyName = "HtmlTemplate";
		public const string ShowPasswordPropertyName = "ShowPassword";
		public const string SelectedPdfTemplatePropertyName = "SelectedPdfTemplate";
		public const string SelectedHtmlTemplatePropertyName = "SelectedHtmlTemplate";
		/// <summary>
		/// Data access for tasks, templates and e-mails. It is called on the UI thread when
		/// templates and e-mails load, and on the worker threads started by OnSaveTaskCommand and
		/// OnDeleteTaskCommand.
		/// </summary>
		readonly IReportConfigRepository reportConfigRepository;
		/// <summary>
		/// Disposed in Dispose and cleared in place, not replaced, when another task is selected.
		/// AddTask and UpdateTask receive it as it is.
		/// </summary>
		SecureString passwordSecured;
		RelayCommand addNewTriggerCommand;
		RelayCommand editTriggerCommand;
		RelayCommand saveTaskCommand;
		RelayCommand resetCommand;
		/// <summary>
		/// True only while Reset is clearing fields; it goes back to false before Reset applies the
		/// new-task defaults.
		/// </summary>
		bool isReset;
		CalendarItem selectedCalendarValue;
		int reportId;
		int taskId;
		int languageId;
		string taskName;
		string taskEmails;
		string nameInTaskPlanner;
		private readonly ObservableCollection<CalendarItem> calendarValues = new ObservableCollection<CalendarItem>();
		/// <summary>
		/// Fixed range keys. SelectedRange starts at the first one, and the SelectedCalendarValue
		/// setter can overwrite it through CalendarParser.GetRange.
		/// </summary>
		private readonly ObservableCollection<string> ranges = new ObservableCollection<string> { "DayInHours", "WeekInDays", "MonthInDays", "YearInMonth" };
		private readonly ObservableCollection<Trigger> triggers = new ObservableCollection<Trigger>();
		Trigger selectedTrigger;
		bool isEditable;
		bool isDirty;
		bool isTriggerDirty;
		/// <summary>
		/// Column-state inputs to IsSavable in Edit mode. Any nonzero count or a true positions
		/// flag enables saving. The counts arrive as absolute numbers in messages, so each message
		/// replaces the previous count rather than adding to it.
		/// </summary>
		bool isColsPositionsDirty = false;
		int numOfDirtyColumns = 0;
		int numOfAliases = 0;
		/// <summary>
		/// Refilled with trimmed addresses each time a task is selected.
		/// </summary>
		private readonly ObservableCollection<string> allEmails = new ObservableCollection<string>();
		string xmlText;
		string pdfTemplate;
		string htmlTemplate;
		bool showPassword;
		private readonly ObservableCollection<ReportTemplateDto> pdfTemplates = new ObservableCollection<ReportTemplateDto>();
		RelayCommand checkNewPdfTemplateCommand;
		ReportTemplateDto selectedPdfTemplate;
		ReportTemplateDto selectedHtmlTemplate;
		private readonly ObservableCollection<ReportTemplateDto> htmlTemplates = new ObservableCollection<ReportTemplateDto>();
		RelayCommand checkNewHtmlTemplateCommand;
		/// <summary>
		/// Template names that OnCheckNewPdfTemplate or OnCheckNewHtmlTemplate asked about. The
		/// toAdd lists are written to the repository near the end of OnSaveTask and then emptied;
		/// the NotToAdd lists stop the same name being asked about again. Reset empties all four.
		/// </summary>
		private readonly List<string> toAddPdfTemplates = new List<string>();
		private readonly List<string> NotToAddPdfTemplates = new List<string>();
		private readonly List<string> toAddHtmlTemplates = new List<string>();
		private readonly List<string> NotToAddHtmlTemplates = new List<string>();

		/// <summary>
		/// Registers every handler on the default messenger with this instance as recipient, so the
		/// panel reacts to selection, trigger, column, language and status messages. IsValidList
		/// starts empty, which makes IsValid true until entries are added; any change to that list
		/// re-raises IsSavable.
		/// </summary>
		public TaskViewModel(IReportConfigRepository reportConfigRepository)
		{
			this.reportConfigRepository = reportConfigRepository;
			IsValidList = new ListProperty<bool>();
			IsValidList.CollectionChanged += IsValidList_CollectionChanged;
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
		}

		void IsValidList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			RaisePropertyChanged(IsSavablePropertyName);
		}

		public ObservableCollection<ReportTemplateDto> HtmlTemplates 
		{ 
			get { return htmlTemplates; } 
		}

		/// <summary>
		/// Equality here is by reference, so assigning a different SecureString instance with the
		/// same content still raises the notifications.
		/// </summary>
		public SecureString PasswordSecured 
		{
			get
			{
				return passwordSecured;
			}
			set
			{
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
		/// Gets the AddNewTrigger.
		/// </summary>
		public RelayCommand AddNewTriggerCommand
		{
			// Each command is created on first access and reused afterwards. No command is given a
			// CanExecute predicate, so each one can always run, and enabling buttons depends on
			// bindings such as IsSavable.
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
				// Bound to OnCancel, which only requests a reload and does nothing when just the
				// column state is dirty.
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
				// The save runs asynchronously; OnSaveTaskCommand describes how it proceeds.
				return saveTaskCommand
					?? (saveTaskCommand = new RelayCommand(OnSaveTaskCommand));
			}
		}

		/// <summary>
		/// Only LoadCalendarValues fills this list, and it runs on a culture change. Until then the
		/// list is empty, and selecting a task leaves SelectedCalendarValue null.
		/// </summary>
		public ObservableCollection<CalendarItem> CalendarValues { get { return calendarValues; } }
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
				IsDirty = true; // because automatic determination of range

				// get range from calendar value
				if (selectedCalendarValue != null && selectedCalendarValue.Code != CalendarItemCode.Custom)
				{
					// Custom codes (the empty separator entries) keep the current range, and a
					// null selection leaves SelectedRange unchanged. Every other code overwrites
					// the range, and that assignment marks the task dirty as well.
					SelectedRange = CalendarParser.GetRange(selectedCalendarValue.Code); 
				}

				RaisePropertyChanged(SelectedCalendarValuePropertyName);
			}
		}

		public int ReportId
		{
			get
			{
				return reportId;
			}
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

		string reportType = string.Empty;
		/// <summary>
		/// Unlike the editable task fields, changing ReportType does not mark the task dirty. An
		/// Add-mode save checks whether it contains "Custom" to store calendar code 0, so it must
		/// not be null when a new task is saved.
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

		/// <summary>
		/// Zero means no stored task. Reset sets it, LoadPdfTemplates treats it as a new task,
		/// OnColumnPositionChanged ignores it, and the id returned by AddTask replaces it.
		/// </summary>
		public int TaskId
		{
			get
			{
				return taskId;
			}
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

		public int LanguageId
		{
			get
			{
				return languageId;
			}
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

		public string TaskName
		{
			get
			{
				return taskName;
			}
			set
			{
				if (taskName == value)
				{
					return;
				}

				RaisePropertyChanging(TaskNamePropertyName);
				// Removes every character that Windows forbids in file names (\ / : * ? " < > |);
				// for example "Sales: Q1/Q2" becomes "Sales Q1Q2". The equality check runs before
				// stripping, so setting "a:b" over a stored "ab" still marks dirty. A null value
				// makes Regex.Replace throw.
				taskName = Regex.Replace(value, @"[\\\/:*?""<>|]" , "");
				IsDirty = true;
				RaisePropertyChanged(TaskNamePropertyName);
			}
		}


		public string CustomNamePrefix
		{
			get
			{
				return customNamePrefix;
			}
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
		/// Stored as typed, with no trimming or address checks; a change marks IsDirty, which feeds
		/// IsSavable.
		/// </summary>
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
				IsDirty = true;
				RaisePropertyChanged(TaskEmailsPropertyName);
			}
		}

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
				IsDirty = true;
				RaisePropertyChanged(TaskEmailSubjectPropertyName);
			}
		}

		/// <summary>
		/// Does not mark dirty. It identifies the scheduled task in NorderiaHandler calls and in
		/// the messages sent on delete, discard and cancel, and OnDeletingNewTask matches against
		/// it.
		/// </summary>
		public string NameInTaskPlanner
		{
			get
			{
				return nameInTaskPlanner;
			}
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

		public ObservableCollection<string> Ranges { get { return ranges; } }
		/// <summary>
		/// Starts at the first Ranges key; Reset sets it to null.
		/// </summary>
		string selectedRange = "DayInHours";
		public string SelectedRange
		{
			get
			{
				return selectedRange;
			}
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
		/// Starts as today's date and is marked dirty on change. AddTask is passed DateTime.Today
		/// rather than this value, while UpdateTask passes this value.
		/// </summary>
		DateTime creationDate = DateTime.Today;
		public DateTime CreationDate
		{
			get
			{
				return creationDate;
			}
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
		/// Wrapper triggers edited in memory. In Edit mode they reach the stored definition only
		/// when a save finds isTriggerDirty set.
		/// </summary>
		public ObservableCollection<Trigger> Triggers { get { return triggers; } }

		/// <summary>
		/// Target of EditTriggerCommand; it is set to the newest trigger after an add or a change.
		/// </summary>
		public Trigger SelectedTrigger
		{
			get
			{
				return selectedTrigger;
			}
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

		public ObservableCollection<ReportTemplateDto> PdfTemplates 
		{ 
			get { return pdfTemplates; } 
		}

		/// <summary>
		/// Changing the selection changes neither PdfTemplate nor IsDirty here; saving always uses
		/// the PdfTemplate name.
		/// </summary>
		public ReportTemplateDto SelectedPdfTemplate
		{
			get
			{
				return selectedPdfTemplate;
			}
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

		public ReportTemplateDto SelectedHtmlTemplate
		{
			get
			{
				return selectedHtmlTemplate;
			}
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

		public bool IsEditable
		{
			get
			{
				// Both conditions must hold, so an execution mode below ADMIN keeps the panel
				// read-only even after a task is selected. The setter compares and notifies on the
				// stored flag only, so a change of mode alone raises no notification.
				return ExecutionModusSpecifier.ExecModus >= ExecutionModus.ADMIN && isEditable;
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
		/// After its own change it raises IsSavable, which through the RaisePropertyChanged
		/// override also sends TaskIsDirtyChangedArgs.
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
				RaisePropertyChanged(IsSavablePropertyName);
			}
		}

		public bool IsTriggerDirty
		{
			get
			{
				return isTriggerDirty;
			}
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

		public bool IsColsPositionsDirty
		{
			get
			{
				return isColsPositionsDirty;
			}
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

		public bool IsSavable
		{
			get
			{
				bool isDirtyBool = false;
				if (Modus == Mode.Add)
				{
					// when a new task is created the save button must always be enabled to allow it to save it to db
					isDirtyBool = true;
				}
				else
				{
					// In Edit mode one flag or one nonzero count is enough; for example
					// numOfAliases = 2 with nothing else dirty still enables saving. In Add mode
					// only validity matters, so an unchanged new task can be saved, and in both
					// modes every IsValidList entry must be true.
					isDirtyBool = isDirty || isTriggerDirty || isColsPositionsDirty || numOfDirtyColumns > 0 || numOfAliases > 0;
				}
				return IsValid && isDirtyBool;
			}
		}
		public ListProperty<bool> IsValidList { get; private set; }
		/// <summary>
		/// All on an empty list returns true.
		/// </summary>
		public bool IsValid { get { return IsValidList.All(e => e); } }

		/// <summary>
		/// Add means there is no database row yet. OnSaveTask switches this to Edit once the row
		/// and the scheduled task exist, and OnDeletingNewTask and the discard path in
		/// OnSelectedTaskChanging also switch it back.
		/// </summary>
		Mode modus = Mode.Edit;
		public Mode Modus
		{
			get
			{
				return modus;
			}
			set
			{
				if (modus == value)
				{
					return;
				}

				RaisePropertyChanging(ModusPropertyName);
				modus = value;
				RaisePropertyChanged(ModusPropertyName);
				RaisePropertyChanged(IsSavablePropertyName);
			}
		}

		/// <summary>
		/// XMLText of Norderia
		/// </summary>
		public string XmlText
		{
			get
			{
				return xmlText;
			}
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

		public ObservableCollection<string> AllEmails { get { return allEmails; } }

		public string PdfTemplate
		{
			get
			{
				return pdfTemplate;
			}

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

		public string HtmlTemplate
		{
			get
			{
				return htmlTemplate;
			}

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
		/// HidePassword is derived from this value, so the setter raises its name as well.
		/// </summary>
		public bool ShowPassword
		{
			get
			{
				return showPassword;
			}
			set
			{
				if (showPassword == value)
				{
					return;
				}

				RaisePropertyChanging(ShowPasswordPropertyName);
				showPassword = value;
				RaisePropertyChanged(ShowPasswordPropertyName);
				RaisePropertyChanged("HidePassword");
			}
		}
		
		public bool HidePassword
		{
			get { return !ShowPassword; }
		}

		public RelayCommand CheckNewPdfTemplateCommand
		{
			get
			{
				return checkNewPdfTemplateCommand
					?? (checkNewPdfTemplateCommand = new RelayCommand(OnCheckNewPdfTemplate));
			}
		}
		
		public RelayCommand CheckNewHtmlTemplateCommand
		{
			get
			{
				return checkNewHtmlTemplateCommand
					?? (checkNewHtmlTemplateCommand = new RelayCommand(OnCheckNewHtmlTemplate));
			}
		}

		/// <summary>
		/// Releases only the password's SecureString.
		/// </summary>
		public void Dispose()
		{
			if (PasswordSecured != null)
				PasswordSecured.Dispose();
		}

		/// <summary>
		/// Every IsSavable notification, from any setter or handler, is passed on as
		/// TaskIsDirtyChangedArgs with the current task id. The message's IsDirty carries the
		/// combined IsSavable state, not the IsDirty flag alone.
		/// </summary>
		public override void RaisePropertyChanged(string propertyName)
		{
			base.RaisePropertyChanged(propertyName);

			if (propertyName.Equals(IsSavablePropertyName))
			{
				Messenger.Default.Send(new TaskIsDirtyChangedArgs { TaskId = taskId, IsDirty = IsSavable });
			}
		}
		
		/// <summary>
		/// Must be called on the UI thread. It starts the progress dialog, chooses create or save
		/// wording from Modus, and hands OnSaveTask to a thread-pool task. The continuation is
		/// scheduled on the captured synchronization context, so it can set bound properties and
		/// show message boxes.
		/// </summary>
		void OnSaveTaskCommand()
		{
			RaiseWorkStartedEvent();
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
			Task.Factory.StartNew(OnSaveTask).ContinueWith(t =>
				{
					RaiseWorkEndedEvent();
					if (t.Exception != null)
					{
						// The task wraps the thrown exception in an AggregateException, so
						// InnerException holds the real one. A credentials failure first requests
						// credentials and then still shows the error box; any other failure only
						// shows its message.
						if (t.Exception.InnerException is NorderiaUserCredintialsException)
						{
							SiAuto.Main.LogMessage("Asking user to re-enter her credentials...");
							Messenger.Default.Send(new AskForNorderiaUserCredentialsArgs { Action = NorderiaTaskAction.CREATE_MODIFY, TaskId = TaskId, TaskName = NameInTaskPlanner });
						}
						MessageBox.Show(t.Exception.InnerException.Message, 
									RcLocalization.Task_Creation_Error, MessageBoxButton.OK, MessageBoxImage.Error);
					}
					else if (Modus == Mode.Edit)
					{
						// update the pdfTemplates and HtmlTemplates combo box in case the IsSavable button is clicked 
						// and a new template is found
						LoadPdfTemplates();
						LoadHtmlTemplates();

						// A successful Add also reaches this branch, because OnSaveTask switched
						// Modus to Edit before this continuation runs. IsDirty is cleared after
						// the reloads because reloading can reassign PdfTemplate, for example from
						// null to "-", and that setter marks dirty.
						IsDirty = false;
						// the following may be necessary to make sure that the trigger loaded are the correct
						// triggers in cases, where saving a task is triggered by loosing focus on the textbox
						// (not the savetask button), for example because a certain report is loaded or selected
						// in the wanted to load a trigger
						SiAuto.Main.LogMessage("Reloading triggers from DB...");
						// Uses the same ADMIN-only condition as loading triggers on selection.
						if (ExecutionModusSpecifier.ExecModus == ExecutionModus.ADMIN)
							LoadTaskTriggers();	// well in ADMIN mode
						SiAuto.Main.LogMessage("Tasks have been reloaded from DB successfully.");
					}
				}, 
				TaskScheduler.FromCurrentSynchronizationContext());
		}

		/// <summary>
		/// Writes the field directly and raises IsSavable by hand, so no IsColsPositionsDirty
		/// notification is sent. Messages for other task ids are ignored.
		/// </summary>
		void OnColumnsPositionsSaved(ColumnsPositionsSavedArgs column)
		{
			if (taskId == column.TaskId)
			{
				isColsPositionsDirty = false;
				RaisePropertyChanged(IsSavablePropertyName);
			}
		}

		/// <summary>
		/// Uses only IsActive from the message. Every trigger is rebuilt with Enabled set to that
		/// value, the list is replaced, and a save starts at once. For example, with two triggers
		/// and IsActive false, both are re-added disabled, and IsTriggerDirty makes the Edit-mode
		/// save write them into the definition.
		/// </summary>
		void OnTaskStautsChanged(TaskStautsChangedArgs task)
		{
			List<Trigger> newTriggers = new List<Trigger>();

			foreach (Trigger trigger in Triggers)
			{
				// GetOriginal yields a TaskScheduler library trigger. Wrapping it again means the
				// collection sees removals and additions rather than an in-place edit.
				Microsoft.Win32.TaskScheduler.Trigger newTrigger = trigger.GetOriginal();
				newTrigger.Enabled = task.IsActive;
				newTriggers.Add(new Trigger(newTrigger));
			}

			Triggers.Clear();
			foreach (Trigger trigger in newTriggers)
			{
				Triggers.Add(trigger);
			}

			IsTriggerDirty = true;
			OnSaveTaskCommand();
		}

		/// <summary>
		/// Ignored while TaskId is 0, meaning no stored task; in Add mode saving is enabled anyway.
		/// </summary>
		void OnColumnPositionChanged(ColumnPositionChangedArgs columnPosition)
		{
			if (TaskId > 0)  // task already exists in the database
			{
				IsColsPositionsDirty = true;
			}
		}

		/// <summary>
		/// Rebuilds the calendar list in the new language. The previously selected CalendarItem is
		/// no longer in the list afterwards.
		/// </summary>
		void OnCulturInfoChanged(CulturInfoChangedArgs cultureInfo)
		{
			SiAuto.Main.EnterMethod(Level.Debug, this, "OnCultureInfoChanged");
			LoadCalendarValues();
			SiAuto.Main.LeaveMethod(Level.Debug, this, "OnCultureInfoChanged");
		}

		/// <summary>
		/// Sets IsDirty explicitly because the LanguageId setter does not.
		/// </summary>
		void OnTaskLanguageChanged(TaskLanguageChangedArgs language)
		{
			LanguageId = language.LanguageId;
			IsDirty = true;
		}

		/// <summary>
		/// Keyed by task id, while OnColumnsDirtyChanged below is keyed by report id. The count
		/// replaces the stored value.
		/// </summary>
		void OnColumnsAliasChanged(ColumnsAliasChangedArgs columns)
		{
			if (taskId == columns.TaskId)
			{
				this.numOfAliases = columns.NumOfAliases;
				RaisePropertyChanged(IsSavablePropertyName);
			}
		}

		/// <summary>
		/// Matched against reportId, not taskId, so it applies to whichever task of that report is
		/// loaded.
		/// </summary>
		void OnColumnsDirtyChanged(ColumnsDirtyChangedArgs columnsDirtyChangedArgs)
		{
			if (columnsDirtyChangedArgs.ReportId == reportId)
			{
				this.numOfDirtyColumns = columnsDirtyChangedArgs.NumOfDirtyColumns;
				RaisePropertyChanged(IsSavablePropertyName);
			}
		}

		/// <summary>
		/// Remove uses the collection's equality, so OldTrigger must match an entry already in the
		/// list; otherwise the new trigger is appended and the old one stays.
		/// </summary>
		void OnTriggerChanged(TriggerChangedArgs trigger)
		{
			Triggers.Remove(trigger.OldTrigger);
			Triggers.Add(trigger.NewTrigger);
			SelectedTrigger = trigger.NewTrigger;
			IsTriggerDirty = true;
		}

		/// <summary>
		/// Matches by scheduler name. A match drops unsaved state and returns to Edit mode, so
		/// IsSavable no longer forces saving on. nameInTaskPlanner must be non-null here because
		/// Equals is called on it.
		/// </summary>
		void OnDeletingNewTask(DeletingNewTaskArgs task)
		{
			if (this.nameInTaskPlanner.Equals(task.TaskName))
			{
				IsDirty = false;
				IsTriggerDirty = false;
				Modus = Mode.Edit;
			}
		}

		/// <summary>
		/// Follows the same pattern as saving: progress dialog, worker task, then a continuation on
		/// the UI context. On success all dirty state, including the column counters, is cleared
		/// before TaskDeletedArgs is sent. On failure, a credentials exception only requests
		/// credentials without an error box; any other exception shows its message.
		/// </summary>
		void OnDeleteTaskCommand(DeleteTaskArgs taskArgs)
		{
			SiAuto.Main.EnterMethod(Level.Debug, this, "OnDeleteTaskCommand");
			RaiseWorkStartedEvent();
			ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_DeleteTask;
			ProgressDialogVm.ProgressMessage = string.Format(RcLocalization.ProgressDialog_ProgressMessage_DeleteTask, taskArgs.TaskName);

			Task.Factory.StartNew(() => OnDeleteTask(taskArgs)).ContinueWith(t =>
			{
				RaiseWorkEndedEvent();
				if (t.Exception == null)
				{
					IsDirty = false;
					IsTriggerDirty = false;
					IsColsPositionsDirty = false;
					numOfDirtyColumns = 0;
					numOfAliases = 0;

					Messenger.Default.Send(new TaskDeletedArgs { TaskId = taskArgs.TaskId, TaskName = NameInTaskPlanner });
				}
				else
				{
					if (t.Exception.InnerException is NorderiaUserCredintialsException)
					{
						Messenger.Default.Send(new AskForNorderiaUserCredentialsArgs { Action = NorderiaTaskAction.DELETE, TaskId = taskArgs.TaskId, TaskName = taskArgs.TaskName });
					}
					else
					{
						MessageBox.Show(t.Exception.InnerException.Message, 
										RcLocalization.ProgressDialog_Title_DeleteReport, MessageBoxButton.OK, MessageBoxImage.Error);
					}
				}
			}, 
			TaskScheduler.FromCurrentSynchronizationContext());
			// The leave entry is logged as soon as the work is queued, while the delete may still
			// be running.
			SiAuto.Main.LeaveMethod(Level.Debug, this, "OnDeleteTaskCommand");
		}

		/// <summary>
		/// Runs on the worker thread. The scheduled task is removed before the row, so if that
		/// first call throws, the row is left in place.
		/// </summary>
		void OnDeleteTask(DeleteTaskArgs task)
		{
			SiAuto.Main.EnterMethod(Level.Debug, this, "OnDeleteTask");
			NorderiaHandler.DeleteNorderiaTask(NameInTaskPlanner);
			string deletion_permanently = Configurator.Get("DeletePermanently", ""); // default
			// An empty setting (the default) means false, and "true" in any letter case means
			// permanent deletion. A value bool.Parse cannot read throws, and the continuation
			// reports it as an error.
			bool deletePermanently = !string.IsNullOrEmpty(deletion_permanently) && bool.Parse(deletion_permanently);
			reportConfigRepository.DeleteTask(task.TaskId, deletePermanently);
			SiAuto.Main.LogMessage(task.TaskName + "(Id: " + task.TaskId + ") has been deleted from DB.");
			SiAuto.Main.LeaveMethod(Level.Debug, this, "OnDeleteTask");
		}

		/// <summary>
		/// Runs before the selection moves and acts only when IsSavable is true. In Add mode the
		/// user confirms creating the task; in Edit mode saving is offered unless the message
		/// carries TaskId 0. Yes starts the asynchronous save. No in Add mode drops the new task by
		/// switching to Edit and sending TaskDeletedArgs; No in Edit mode calls OnCancel.
		/// </summary>
		void OnSelectedTaskChanging(SelectedTaskChangingArgs task)
		{
			SiAuto.Main.EnterMethod(Level.Debug, this, "OnSelectedTaskChanging");
			if (IsSavable)
			{
				SiAuto.Main.LogMessage("Changes have been occurred to the selected task.");

				string messageBoxText;
				string messageBoxCaption;
				if (Modus == Mode.Add) 
				{
					SiAuto.Main.LogMessage("The task is a new task (i.e., it has not been saved yet). " +
											"Ask the user whether she wants to create the task.");
					messageBoxText = RcLocalization.Task_CreateMessage_Confirm_Text;
					messageBoxCaption = RcLocalization.Task_CreateMessage_Confirm_Caption;
				}
				else
				{
					SiAuto.Main.LogMessage("The task is an already existing task. Ask the user whether shes wants to save the changes.");
					if (task.TaskId == 0) // no task has been selected (might have been deleted in the meantime)
					{
						return;
					}
					messageBoxText = RcLocalization.Task_SaveChanges_Confirm_Text;
					messageBoxCaption = RcLocalization.Task_SaveChanges_Confirm_Caption;
				}

				// Display message box
				if (MessageBox.Show(messageBoxText, messageBoxCaption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
				{
					SiAuto.Main.LogMessage("The user wants to create/save changes to the task.");
					OnSaveTaskCommand();
				}
				else
				{
					SiAuto.Main.LogMessage("The user doesn't want to create/save changes to the task.");
					if (Modus == Mode.Add)
					{
						SiAuto.Main.LogMessage("Throwing the new task...");
						// if the user doesn't want to save the new task, then the new task is thrown
						// by resetting both mode and isDirty
						this.Modus = Mode.Edit;
						Messenger.Default.Send(new TaskDeletedArgs { TaskId = taskId, TaskName = nameInTaskPlanner});
					}
					else
					{
						OnCancel();
					}
				}
			}
			SiAuto.Main.LeaveMethod(Level.Debug, this, "OnSelectedTaskChanging");
		}

		void OnDeleteTrigger(DeleteTriggerArgs trigger)
		{
			Triggers.Remove(trigger.Trigger);
			IsTriggerDirty = true;
		}

		/// <summary>
		/// Clears the panel but leaves IsEditable as it was.
		/// </summary>
		void OnResetTaskPanel(ResetTaskPanelArgs obj)
		{
			Reset();
		}

		/// <summary>
		/// Locks editing before clearing, so the emptied fields cannot be edited.
		/// </summary>
		void OnNoTaskSelected(NoTaskSelectedArgs obj)
		{
			IsEditable = false;
			Reset();
		}

		/// <summary>
		/// Copies every field through its setter, and many setters mark IsDirty along the way; the
		/// final IsDirty = false leaves a freshly loaded task clean. The password is cleared in
		/// place rather than replaced. Templates load after ReportId and the template names are
		/// set, because the loaders look up the report by reportId and keep the current names.
		/// </summary>
		void OnSelectedTaskChanged(SelectedTaskChangedArgs task)
		{
			SiAuto.Main.EnterMethod(Level.Debug, this, "OnSelectedTaskChanged");
			IsEditable = true;
			if (PasswordSecured != null)
				PasswordSecured.Clear();

			ReportId = task.ReportId;
			ReportType = task.ReportType;
			// ReportName is a plain field, so this assignment raises no notification.
			ReportName = task.ReportName;
			TaskId = task.TaskId;
			TaskName = task.TaskName;
			TaskEmails = task.TaskEmails;
			TaskEmailSubject = task.TaskEmailSubject;
			NameInTaskPlanner = task.NameInTaskPlanner;
			CreationDate = task.CreationDate;
			LanguageId = task.LangaugeId;
			SelectedRange = task.Range;
			Modus = task.Modus;
			XmlText = task.XmlText;
			PdfTemplate = task.PDFTemplate;
			HtmlTemplate = task.HTMLTemplate;
			ReportWithCharts = task.WithCharts;
			CustomNamePrefix = task.CustomNamePrefix;
			// LastOrDefault returns the last match; for a Custom code that is the last separator
			// entry. No match, or an empty list, gives null and keeps the range set above. This
			// runs after SelectedRange because a non-Custom code overwrites the range.
			SelectedCalendarValue = CalendarValues.LastOrDefault(cv => cv.Code == task.RangeCode);
			IntervalValue = task.IntervalValue;
			ReportWithLegend = task.WithLegend;
			JoinTransferredCalls = task.JoinTransferredCalls;

			// Load PDF Templates
			LoadPdfTemplates();

			// Load HTML Templates
			LoadHtmlTemplates();

			LoadAllEmails();
			try
			{
				// If reading triggers fails on credentials, the catch logs it, clears IsDirty,
				// logs leaving the method, requests credentials and returns. The clearing at the
				// end of the method is therefore repeated inside the catch.
				if (ExecutionModusSpecifier.ExecModus == ExecutionModus.ADMIN)
					LoadTaskTriggers(); // only when user is admin
			}
			catch (NorderiaUserCredintialsException norderiaEx)
			{
				SiAuto.Main.LogException(norderiaEx);
				IsDirty = false;
				SiAuto.Main.LeaveMethod(Level.Debug, this, "OnSelectedTaskChanged");
				// Ask for credentials now
				try
				{
					Messenger.Default.Send(new AskForNorderiaUserCredentialsArgs { Action = NorderiaTaskAction.LOAD, TaskId = TaskId, TaskName = NameInTaskPlanner });
				}
				catch (NorderiaUserCredintialsException norderiaEx1)
				{
					SiAuto.Main.LogException(norderiaEx1);
					throw;
				}
				return;
			}
			IsDirty = false;
			SiAuto.Main.LeaveMethod(Level.Debug, this, "OnSelectedTaskChanged");
		}

		/// <summary>
		/// Replaces the suggestion list with trimmed addresses in repository order. Duplicates are
		/// kept.
		/// </summary>
		private void LoadAllEmails()
		{
			SiAuto.Main.EnterMethod(Level.Debug, this, "LoadAllEmails");

			var emails = this.reportConfigRepository.GetAllEmails();

			this.AllEmails.Clear();
			foreach (var email in emails)
			{
				this.AllEmails.Add(email.Trim());
			}
			SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadAllEmails");
		}

		/// <summary>
		/// Rebuilds the list as a "-" entry followed by the report type's PDF templates, after
		/// saving the current name. A new task (TaskId 0) gets the first real template, or an empty
		/// name if there is none. A stored task keeps its name, with null becoming "-". A stored
		/// name missing from the list goes to NotToAddPdfTemplates, so OnCheckNewPdfTemplate won't
		/// ask about it.
		/// </summary>
		private void LoadPdfTemplates()
		{
			SiAuto.Main.EnterMethod(Level.Debug, this, "LoadPdfTemplates");
			var reportConfig = reportConfigRepository.GetReportConfigById(reportId);
			// The report type is read through reportId, so ReportId must name an existing report
			// configuration before templates load.
			var pdfTemplatesDto = reportConfigRepository.GetAllReportTemplates((int)reportConfig.ReportType_ID, (int)enReportTemplateType.Pdf);

			// Add a dummy ReportTemplateDto where the Name is used as the default, i.e. entity not found
			string selectedTemplate = PdfTemplate;
			this.PdfTemplates.Clear();
			// When saving, OnSaveTask stores this "-" name as null.
			this.PdfTemplates.Add(new ReportTemplateDto { Name = "-" });

			foreach (var pdfTemplateDto in pdfTemplatesDto)
			{
				this.PdfTemplates.Add(pdfTemplateDto);
			}

			if (this.TaskId == 0) // New Task / Report
			{
				this.SelectedPdfTemplate = this.PdfTemplates.FirstOrDefault(t => t.Name != "-"); // first real template
				this.PdfTemplate = this.SelectedPdfTemplate != null ? this.SelectedPdfTemplate.Name : "";
			}
			else
			{
				this.PdfTemplate = selectedTemplate ?? "-";
				// Name.Equals is called on every item, so each template name must be non-null.
				// With no match, SelectedPdfTemplate becomes null.
				this.SelectedPdfTemplate = PdfTemplates.FirstOrDefault(t => t.Name.Equals(this.PdfTemplate));

				if (!PdfTemplates.Select(t => t.Name).Contains(this.PdfTemplate))
				{
					this.NotToAddPdfTemplates.Add(this.PdfTemplate);
				}
			}
			SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadPdfTemplates");
		}

		/// <summary>
		/// Works like the PDF loader but without a "-" entry or a new-task branch. The current
		/// HtmlTemplate is always kept, even null or empty, and reassigning the saved value changes
		/// nothing. A name not in the list, such as the empty name after Reset, is added to
		/// NotToAddHtmlTemplates.
		/// </summary>
		private void LoadHtmlTemplates()
		{
			SiAuto.Main.EnterMethod(Level.Debug, this, "LoadHtmlTemplates");
			var reportConfig = this.reportConfigRepository.GetReportConfigById(this.reportId);
			var htmlTemplatesDto = this.reportConfigRepository.GetAllReportTemplates((int)reportConfig.ReportType_ID, (int)enReportTemplateType.Html);

			string selectedTemplate = this.HtmlTemplate;
			this.HtmlTemplates.Clear();
			foreach (var htmlTemplateDto in htmlTemplatesDto)
			{
				this.HtmlTemplates.Add(htmlTemplateDto);
			}

			this.HtmlTemplate = selectedTemplate;
			this.SelectedHtmlTemplate = this.HtmlTemplates.FirstOrDefault(t => t.Name.Equals(this.HtmlTemplate));

			if (!HtmlTemplates.Select(t => t.Name).Contains(this.HtmlTemplate))
			{
				this.NotToAddHtmlTemplates.Add(this.HtmlTemplate);
			}
			SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadHtmlTemplates");
		}

		/// <summary>
		/// Clears the list first. If the task has stored definition XML, NorderiaHandler builds a
		/// TaskDefinition from this view model, its XML is written back to the task row, and each
		/// of its triggers is wrapped and added. With empty XML the list stays empty.
		/// </summary>
		void LoadTaskTriggers()
		{
			SiAuto.Main.EnterMethod(Level.Debug, this, "LoadTaskTriggers");
			Triggers.Clear();
			if (!string.IsNullOrEmpty(XmlText))
			{
				TaskDefinition taskDef = NorderiaHandler.XmlToNorderiaTaskDefinition(this);
				XmlText = taskDef.XmlText;
				reportConfigRepository.UpdateTaskXmlText(TaskId, XmlText);

				if (taskDef != null)
				{
					foreach (Microsoft.Win32.TaskScheduler.Trigger trigger in taskDef.Triggers)
					{
						SiAuto.Main.LogObject("trigger", trigger);
						Triggers.Add(new Trigger(trigger));
					}
				}
			}
			else
			{
				SiAuto.Main.LogMessage("No triggers to load.");
			}
			SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadTaskTriggers");
		}

		/// <summary>
		/// Appends and selects the trigger. It reaches the stored definition only on the next save.
		/// </summary>
		void OnNewTriggerAdded(NewTriggerAddedArgs newTrigger)
		{
			Triggers.Add(newTrigger.NewTrigger);
			SelectedTrigger = newTrigger.NewTrigger;
			IsTriggerDirty = true;
		}

		/// <summary>
		/// Only sends the current task name and calendar selection. The trigger list changes when a
		/// NewTriggerAddedArgs message arrives.
		/// </summary>
		void OnAddNewTrigger()
		{
			Messenger.Default.Send(new TaskSchedulerShowArgs
			{
				TaskName = this.taskName,
				SelectedCalendarValue = selectedCalendarValue
			});
		}

		/// <summary>
		/// Does nothing without a selection. The list changes only when a TriggerChangedArgs
		/// message arrives.
		/// </summary>
		void OnEditTrigger()
		{
			if (selectedTrigger != null)
				Messenger.Default.Send(new TaskSchedulerEditArgs { TaskName = this.taskName, Trigger = selectedTrigger });
		}

		/// <summary>
		/// Saves the Task.
		/// Handling different task modus (Add new task / edit existing task)
		/// </summary>
		void OnSaveTask()
		{
			SiAuto.Main.EnterMethod(Level.Debug, this, "OnSaveTask");
			// In Add mode the row is inserted first to obtain TaskId. The definition is then built
			// and its XML stored, the scheduled task is registered, and only then does Modus
			// become Edit. A ReportGeneratorMissingException after the insert deletes the row
			// permanently; an InvalidOperationException is logged and rethrown with the row kept.
			if (modus == Mode.Add)
			{
				SiAuto.Main.LogMessage("Saving task in 'Add'-mode. Creating a new task...");
				try
				{
					// save task to database first 
					// (update later because fields can be added to the task definition if we have the task id)
					SiAuto.Main.LogMessage("Saving task (" + TaskName + ") to DB.");

					// For a report type containing "Custom" the calendar code is stored as 0;
					// otherwise SelectedCalendarValue must be set, because its Code is read. The
					// TaskAddedArgs below read that Code too. The "-" PDF entry is passed as null.
					this.TaskId = reportConfigRepository.AddTask(
						reportId, languageId, this.TaskName, this.TaskEmails, this.NameInTaskPlanner,
						DateTime.Today, this.SelectedRange, ReportType.Contains("Custom") ? 0 : (int)this.SelectedCalendarValue.Code,
						pdfTemplate == "-" ? null : pdfTemplate, htmlTemplate, 
						this.PasswordSecured, this.XmlText, this.ReportWithCharts, this.TaskEmailSubject, this.CustomNamePrefix, this.IntervalValue,
						this.ReportWithLegend, this.JoinTransferredCalls
					);

					SiAuto.Main.LogMessage("Task (" + TaskName + ") has been saved to DB successfully (TaskId: " + TaskId + ")");
					IsDirty = false;

					// create NORDERIATask
					TaskDefinition taskDef = NorderiaHandler.CreateNorderiaTaskDefinition(this);
					// The field is written directly, so no IsSavable notification follows.
					isTriggerDirty = false;

					// Write new TaskDef.Xml to DB
					this.XmlText = taskDef.XmlText;
					reportConfigRepository.UpdateTaskXmlText(TaskId, XmlText);

					SiAuto.Main.LogMessage("Task in DB has been updated and Triggers have been added (" + this.NameInTaskPlanner + ").");
					// now register the task
					NorderiaHandler.CreateNorderiaTask(TaskId);

					// Switching to Edit raises IsSavable, which from now on depends on the dirty
					// flags instead of being forced on.
					Modus = Mode.Edit;
					// Sent after each successful write so other listeners get the stored values.
					// By now Modus is Edit.
					Messenger.Default.Send(new TaskAddedArgs
					{
						Id = this.taskId,
						Name = this.taskName, CreationDate = this.CreationDate,
						Range = SelectedRange, RangeCode=this.selectedCalendarValue.Code,
						TaskEmails = this.taskEmails, TaskEmailSubject = this.taskEmailSubject,
						Modus = this.modus, XmlText = this.xmlText, PDFTemplate = this.pdfTemplate,
						HTMLTemplate = this.htmlTemplate, LanguageId = this.languageId,
						IntervalValue = this.intervalValue, WithLegend = this.reportWithLegend, JoinTransferredCalls = this.JoinTransferredCalls
					});
				}
				catch (ReportGeneratorMissingException) // no frmReport exists for that report type
				{
					// Permanently deletes the row inserted above; rethrowing lets the continuation
					// show the message.
					reportConfigRepository.DeleteTask(this.TaskId, true);
					SiAuto.Main.LogMessage("Task (" + TaskName + ") has been removed from DB due to an error (TaskId: " + TaskId + ")");
					throw;
				}
				catch (InvalidOperationException ex)
				{
					SiAuto.Main.LogException(ex);
					SiAuto.Main.LogMessage("Task (" + TaskName + ") could NOT be saved to DB.");
					throw;
				}
			}
			else if (modus == Mode.Edit)
			{
				SiAuto.Main.LogMessage("Saving task in 'Edit'-mode. Updating task (TaskId: " + TaskId + ", NORDERIA-Name:" + NameInTaskPlanner + ")...");
				if (IsDirty)
				{
					SiAuto.Main.LogMessage("Saving task (TaskId: " + TaskId + ") to DB...");
					// update data model
					try
					{
						// Runs only when IsDirty is set; a change to triggers alone skips the row
						// update and goes straight to the trigger block below. The retention
						// period is -1, which keeps the stored one, and the data-protection flag
						// is passed on as stored, since this panel edits neither.
						reportConfigRepository.UpdateTask(taskId, languageId, taskName, this.CreationDate,
														  this.SelectedRange, (int)this.selectedCalendarValue.Code,
														  this.TaskEmails, 
														  this.pdfTemplate == "-" ? null : pdfTemplate,
														  this.htmlTemplate, this.PasswordSecured,
														  this.ReportWithCharts, this.TaskEmailSubject, this.CustomNamePrefix, this.IntervalValue, -1,
														  this.ReportWithLegend, reportConfigRepository.GetTask(taskId).DataProtectionDelete, this.JoinTransferredCalls);

						SiAuto.Main.LogMessage("Task (TaskId: " + TaskId + ") has been saved to DB successfully.");

						// update NORDERIA task definition
						TaskDefinition taskDef = NorderiaHandler.CreateNorderiaTaskDefinition(this);

						// Write new TaskDef.Xml to DB
						this.XmlText = taskDef.XmlText;
						reportConfigRepository.UpdateTaskXmlText(TaskId, xmlText);
						IsDirty = false;

						Messenger.Default.Send(new TaskAddedArgs
						{
							Id = this.taskId,
							Name = this.taskName, CreationDate = this.CreationDate,
							Range = SelectedRange, RangeCode = this.selectedCalendarValue.Code,
							TaskEmails = this.taskEmails, TaskEmailSubject = this.taskEmailSubject,
							Modus = this.modus, XmlText = this.xmlText, PDFTemplate = this.pdfTemplate,
							HTMLTemplate = this.htmlTemplate, LanguageId = this.languageId,
							IntervalValue = this.intervalValue, WithLegend = this.reportWithLegend, JoinTransferredCalls = this.joinTransferredCalls
						});
					}
					catch (Exception ex)
					{
						// Any failure in the row update is logged, shown in a message box and not
						// rethrown. The trigger block and the scheduler registration below still
						// run, and IsDirty stays set.
						SiAuto.Main.LogException(ex);
						SiAuto.Main.LogMessage("Task (TaskId: " + TaskId + ") has NOT been saved to DB.");
						MessageBox.Show(RcLocalization.Task_SaveChanges_ErrorMessage_Text,
										RcLocalization.Task_SaveChanges_ErrorMessage_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
						SiAuto.Main.LeaveMethod(Level.Debug, this, "OnSaveTask");
					}
				}
				// Fetches the task's current definition by TaskId and passes it with the in-memory
				// Triggers to AddTriggersToTaskDefinition. The resulting XML is stored,
				// IsTriggerDirty is cleared, and the stored values are broadcast.
				if (isTriggerDirty)
				{
					SiAuto.Main.LogMessage("Adding triggers to task (" + NameInTaskPlanner + ")...");
					try
					{
						TaskDefinition taskDef = NorderiaHandler.GetNorderiaTaskDefinition(TaskId);
						taskDef = NorderiaHandler.AddTriggersToTaskDefinition(taskDef, Triggers);
						SiAuto.Main.LogMessage("Triggers have been added to task (" + NameInTaskPlanner + ") successfully.");

 						// Write new TaskDef.Xml to DB
						SiAuto.Main.LogMessage("Updating XmlText of task (TaskId: " + TaskId + ") in DB...");
						this.XmlText = taskDef.XmlText;
						reportConfigRepository.UpdateTaskXmlText(taskId, xmlText);
						SiAuto.Main.LogMessage("XmlText of task (TaskId: " + TaskId + ") has been updated in DB successfully.");

						IsTriggerDirty = false;
						Messenger.Default.Send(new TaskAddedArgs
						{
							Id = this.taskId,
							Name = this.taskName,
							CreationDate = this.CreationDate,
							PDFTemplate = this.pdfTemplate,
							HTMLTemplate = this.htmlTemplate,
							Range = SelectedRange,
							RangeCode = selectedCalendarValue.Code,
							TaskEmails = this.taskEmails,
							TaskEmailSubject = this.taskEmailSubject,
							Modus = this.modus,
							XmlText = this.xmlText,
							LanguageId = this.languageId,
							IntervalValue = this.intervalValue,
							WithLegend = this.reportWithLegend,
							JoinTransferredCalls = this.JoinTransferredCalls
						});
					}
					catch (InvalidOperationException err)
					{
						SiAuto.Main.LogException(err);
						SiAuto.Main.LogMessage("Triggers could not be added to task (" + NameInTaskPlanner + ").");
						SiAuto.Main.LeaveMethod(Level.Debug, this, "OnSaveTask");
						throw;
					}
				}
				// Called on every Edit-mode save, even when neither flag was set, for example when
				// only column counts made the task savable.
				NorderiaHandler.CreateNorderiaTask(TaskId);
			}
			// Queued template names are written after the task in both modes and then dropped. A
			// rethrown failure above skips this, so the names stay queued for the next save.
			if (toAddPdfTemplates.Any())
			{
				foreach (var pdfTemplate in this.toAddPdfTemplates)
				{
					this.reportConfigRepository.AddReportTemplate(pdfTemplate, (int)enReportTemplateType.Pdf);
				}

				toAddPdfTemplates.Clear();
			}

			if (toAddHtmlTemplates.Any())
			{
				foreach (var htmlTemplate in this.toAddHtmlTemplates)
				{
					this.reportConfigRepository.AddReportTemplate(htmlTemplate, (int)enReportTemplateType.Html);
				}

				toAddHtmlTemplates.Clear();
			}

			// pass message if report data needs to be updated
			Messenger.Default.Send(new ReportGenerationSaveArgs { ReportId = reportId, TaskId = taskId });

			SiAuto.Main.LeaveMethod(Level.Debug, this, "OnSaveTask");
		}

		void OnCancel()
		{
			SiAuto.Main.EnterMethod(Level.Debug, this, "OnCancel");
			// IsDirty or IsTriggerDirty triggers a reload; when only columns are dirty, nothing is
			// reset and no reload is sent.
			if (IsDirty || IsTriggerDirty)
			{
				IsDirty = false;
				IsTriggerDirty = false;
				numOfDirtyColumns = 0;
				numOfAliases = 0;
				// The backing field is cleared without notification; the dirty setters above have
				// already re-raised IsSavable.
				isColsPositionsDirty = false;

				// Sending the reload request leaves the edited field values in place; they change
				// only when the receiver of ReloadTaskArgs responds. Modus is passed as it is.
				Messenger.Default.Send(new ReloadTaskArgs
				{
					TaskId = this.taskId,
					TaskName = this.nameInTaskPlanner,
					Modus = this.modus
				});

			}
			SiAuto.Main.LeaveMethod(Level.Debug, this, "OnCancel");
		}
		
		/// <summary>
		/// Blanks every field and list, clears all dirty state, then applies new-task defaults:
		/// interval 60, with legend and joined calls on. SelectedRange becomes null and
		/// CreationDate the current time, not the initial "DayInHours" and today's date. ReportId,
		/// ReportType, Modus and the password are left unchanged.
		/// </summary>
		void Reset()
		{
			// Pop-up and text becomes blank if using SelectedValue and TreeView SelectedItem
			//	-> (?) therefore set first value to empty or null after resetting (this happens after switching tabs)
			isReset = true;
			TaskId = 0;
			LanguageId = 0;
			// Must be a non-null string, because the TaskName setter passes it to Regex.Replace.
			TaskName = string.Empty;
			NameInTaskPlanner = string.Empty;
			CreationDate = DateTime.Now;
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

			// exit from "Edit-Mode"
			IsDirty = false;
			IsTriggerDirty = false;
			numOfDirtyColumns = 0;
			numOfAliases = 0;
			// Unlike the direct field write in OnCancel, this goes through the setter and
			// notifies.
			IsColsPositionsDirty = false;
			isReset = false;
			// New-task defaults come after the dirty reset, so IsDirty is cleared again after
			// them.
			IntervalValue = 60;
			ReportWithLegend = true;
			JoinTransferredCalls = true;
			IsDirty = false;
		}

		#region Load Calender Values

		/// <summary>
		/// Builds fourteen entries in a fixed order: pairs for day, week, working week, month and
		/// year, split by empty-text Custom entries. Because the separators carry the Custom code,
		/// selecting one does not change SelectedRange.
		/// </summary>
		private void LoadCalendarValues()
		{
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

		#endregion

		/// <summary>
		/// With an empty name the "-" entry is selected; First throws if the list has not been
		/// loaded. Otherwise, a name not in the list and not yet declined is put to the user. Yes
		/// queues it for adding on save; No records it so it is not asked about again. For example,
		/// typing "Monthly", answering No, then typing it again asks only once.
		/// </summary>
		void OnCheckNewPdfTemplate()
		{
			if (string.IsNullOrEmpty(this.PdfTemplate))
			{
				this.SelectedPdfTemplate = this.PdfTemplates.First();
				return;
			}

			if (!this.PdfTemplates.Select(t => t.Name).Contains(this.PdfTemplate) && !this.NotToAddPdfTemplates.Contains(this.PdfTemplate))
			{
				if (MessageBox.Show(RcLocalization.PdfTemplate_AddNew_AskMessage_Text, RcLocalization.PdfTemplate_AddNew_AskMessage_Caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
				{
					this.toAddPdfTemplates.Add(this.PdfTemplate);
				}
				else
				{
					this.NotToAddPdfTemplates.Add(this.PdfTemplate);
				}
			}
		}
		
		/// <summary>
		/// Same check for HTML names. With an empty name, the first listed template is selected, or
		/// null when the list is empty, since there is no "-" entry.
		/// </summary>
		void OnCheckNewHtmlTemplate()
		{
			if (string.IsNullOrEmpty(this.HtmlTemplate))
			{
				this.SelectedHtmlTemplate = this.HtmlTemplates.FirstOrDefault();
				return;
			}

			if (!this.HtmlTemplates.Select(t => t.Name).Contains(this.HtmlTemplate) && !this.NotToAddHtmlTemplates.Contains(this.HtmlTemplate))
			{
				if (MessageBox.Show(RcLocalization.HtmlTemplate_AddNew_AskMessage_Text, RcLocalization.HtmlTemplate_AddNew_AskMessage_Caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
				{
					this.toAddHtmlTemplates.Add(this.HtmlTemplate);
				}
				else
				{
					this.NotToAddHtmlTemplates.Add(this.HtmlTemplate);
				}
			}
		}

		public const string ReportTypePropertyName = "ReportType";
		/// <summary>
		/// Public field without notification, set only when a task is selected.
		/// </summary>
		public string ReportName;

		public const string ReportWithChartsPropertyName = "ReportWithCharts";
		bool reportWithCharts;
		/// <summary>
		/// Marks dirty. It is passed to AddTask and UpdateTask but is not carried in TaskAddedArgs.
		/// </summary>
		public bool ReportWithCharts
		{
			get
			{
				return reportWithCharts;
			}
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

		public const string CustomNamePrefixPropertyName = "CustomNamePrefix";
		string customNamePrefix;

		public const string TaskEmailSubjectPropertyName = "TaskEmailSubject";
		string taskEmailSubject;

		int intervalValue;
		/// <summary>
		/// Starts at 0 until Reset sets it to 60. It marks dirty like the other report options, and
		/// no range is enforced here.
		/// </summary>
		public int IntervalValue
		{
			get
			{
				return intervalValue;
			}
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

		bool reportWithLegend;
		/// <summary>
		/// Reset sets this and JoinTransferredCalls to true, then clears the IsDirty their setters
		/// raised.
		/// </summary>
		public bool ReportWithLegend
		{
			get
			{
				return reportWithLegend;
			}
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

		bool joinTransferredCalls;
		public bool JoinTransferredCalls
		{
			get
			{
				return joinTransferredCalls;
			}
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
	}
}

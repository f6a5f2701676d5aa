/*
 * Drives the report-generation window for one report: it holds the report's id, type, name and
 * header, the task entries and the selected task, and exposes commands to add, duplicate, save and
 * run tasks. State arrives mainly through messenger messages registered in the constructor. A
 * GenerateReportArgs message sets the report fields, reloads the data and asks for the window to
 * be shown. Changing SelectedTask broadcasts the old task id, then a full snapshot of the new task
 * or a no-selection message, so other panels follow the selection. Duplicating and generating run
 * on a worker thread behind the progress dialog, and their results are handled back on the UI
 * thread.
 */
using AutoMapper;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using Infralution.Localization.Wpf;
using ReportingConfig.Business.Factories;
using ReportingConfig.Calendar;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.Models;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.AutoMapper;
using ReportingConfig.UI.Communication;
using ReportingConfig.UI.Helpers;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using ReportingConfig.UI.Views.ItemTemplates;
using ReportingConfig.UI.NorderiaHandling;
using ReportingConfig.UI.NorderiaHandling.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Caching;
using System.Threading.Tasks;
using System.Windows;
using TaskScheduler = System.Threading.Tasks.TaskScheduler;

namespace ReportingConfig.UI.ViewModels.Windows
{
	public partial class ReportGenerationViewModel : WpfComponentsvaldaNo.ProgressDialog.ViewModelBasevaldaNo
	{
		#region Properties / Private variables

		public const string ReportIdPropertyName = "ReportId";
		private readonly IReportConfigRepository reportConfigRepository;
		private int reportId;
		public const string ReportHeaderPropertyName = "ReportHeader";
		private string reportHeader;
		public const string SelectedTaskPropertyName = "SelectedTask";
		private TaskEntryViewModel selectedTask;
		private RelayCommand addNewTaskCommand;
		private RelayCommand closeCommand;
		private RelayCommand duplicateTaskCommand;
		private RelayCommand generateReportCommand;
		private RelayCommand generateReportsCommand;
		private RelayCommand generateLiveReportCommand;
		public const string ReportTypePropertyName = "ReportType";
		/// <summary>
		/// Starts as an empty string rather than null, so the value copied into task messages is
		/// never null before a report has been chosen.
		/// </summary>
		private string reportType = string.Empty;

		#endregion Properties / Private variables

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the ReportGenerationViewModel class.
		/// </summary>
		public ReportGenerationViewModel(IReportConfigRepository reportConfigRepository)
		{
			this.reportConfigRepository = reportConfigRepository;

			// Each handler is registered with this instance as recipient, so the view model
			// receives these messages for as long as the default messenger keeps the registration.
			Messenger.Default.Register<TaskAddedArgs>(this, OnTaskAdded);
			Messenger.Default.Register<TaskDeletedArgs>(this, OnTaskDeleted);
			Messenger.Default.Register<TaskChangeStautsArgs>(this, OnTaskChangeStauts);
			Messenger.Default.Register<DeleteNewTaskArgs>(this, OnDeleteNewTask);
			Messenger.Default.Register<ReloadTaskArgs>(this, OnReloadTask);
			Messenger.Default.Register<ReportConfigDeleteArgs>(this, ReportConfigDelete);
			Messenger.Default.Register<GenerateReportArgs>(this, OnGenerateReport);
		}

		#endregion Constructor

		public int ReportId
		{
			get => reportId;

			set
			{
				// The equality guard skips both change notifications when the same id is assigned
				// again, so bindings are not refreshed for no change.
				if (reportId == value)
				{
					return;
				}

				RaisePropertyChanging(ReportIdPropertyName);
				reportId = value;
				RaisePropertyChanged(ReportIdPropertyName);
			}
		}

		public string ReportType
		{
			get => reportType;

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

		public string ReportHeader
		{
			get => reportHeader;

			set
			{
				if (reportHeader == value)
				{
					return;
				}

				RaisePropertyChanging(ReportHeaderPropertyName);
				reportHeader = value;
				RaisePropertyChanged(ReportHeaderPropertyName);
			}
		}

		/// <summary>
		/// Readonly and exposed through Tasks, so views bind to one collection instance for the
		/// life of the view model and see its changes through collection notifications.
		/// </summary>
		private readonly ObservableCollection<TaskEntryViewModel> tasks = new ObservableCollection<TaskEntryViewModel>();
		private List<ModelsAndContracts.ModelsDto.LanguageDto> languages = new List<ModelsAndContracts.ModelsDto.LanguageDto>();
		/// <summary>
		/// A plain public field, not a property, so assigning it raises no change notification; it
		/// is read only when a task snapshot is built or when OnGenerateReport sets it.
		/// </summary>
		public string ReportName;

		public ObservableCollection<TaskEntryViewModel> Tasks => tasks;

		public TaskEntryViewModel SelectedTask
		{
			get => selectedTask;

			set
			{
				if (selectedTask == value)
				{
					return;
				}

				RaisePropertyChanging(SelectedTaskPropertyName);

				// This message is sent before the field is overwritten, so listeners receive the
				// id of the task being left; nothing is sent here when there was no previous
				// selection.
				if (selectedTask != null)
				{
					Messenger.Default.Send(new SelectedTaskChangingArgs { TaskId = selectedTask.TaskId });
				}

				selectedTask = value;

				SiAuto.Main.LogObject(Level.Debug, SelectedTaskPropertyName, value);

				if (selectedTask != null)
				{
					// The snapshot mixes task values with the report-level ReportId, ReportType
					// and ReportName, so those must already be set, as OnGenerateReport does,
					// before a task is selected.
					Messenger.Default.Send(new SelectedTaskChangedArgs
					{
						TaskId = selectedTask.TaskId,
						TaskName = selectedTask.TaskName,
						TaskEmails = selectedTask.TaskEmails,
						TaskEmailSubject = selectedTask.TaskEmailSubject,
						NameInTaskPlanner = selectedTask.NameInTaskPlanner,
						CreationDate = selectedTask.CreationDate,
						RangeCode = selectedTask.RangeCode,
						Range = selectedTask.Range,
						ReportId = reportId,
						ReportType = ReportType,
						ReportName = ReportName,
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
					});
				}
				else
				{
					// Setting the selection to null sends this message instead of a snapshot, so
					// listeners can clear their task details.
					Messenger.Default.Send(new NoTaskSelectedArgs());
				}

				RaisePropertyChanged(SelectedTaskPropertyName);
			}
		}

		public RelayCommand AddNewTaskCommand
		{
			// The command is created on first access and the same instance is returned afterwards;
			// the other command properties follow the same pattern.
			get { return addNewTaskCommand ?? (addNewTaskCommand = new RelayCommand(OnAddNewTask)); }
		}

		public RelayCommand CloseCommand
		{
			get { return closeCommand ?? (closeCommand = new RelayCommand(OnCloseCommand)); }
		}

		public RelayCommand DuplicateTaskCommand
		{
			get { return duplicateTaskCommand ?? (duplicateTaskCommand = new RelayCommand(OnDuplicateTaskCommand)); }
		}

		#region Duplicate Task Command

		private void OnDuplicateTaskCommand()
		{
			SiAuto.Main.EnterMethod(Level.Debug, this, "OnDuplicateTaskCommand");

			RaiseWorkStartedEvent();

			ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_DuplicateTask;
			ProgressDialogVm.ProgressMessage = string.Format(RcLocalization.ProgressDialog_ProgressMessage_DuplicateTask, SelectedTask.TaskName);

			// OnDuplicateTask runs on a worker thread, and its continuation is scheduled on the
			// context captured here, so this command must be invoked from the UI thread for the
			// message box and reload to run there.
			var duplicateTask = System.Threading.Tasks.Task.Factory.StartNew(OnDuplicateTask);
			duplicateTask.ContinueWith(t =>
			{
				RaiseWorkEndedEvent();

				// An exception thrown in the worker is wrapped in an AggregateException, so the
				// inner exception's message is the one shown to the user.
				if (t.Exception != null)
				{
					MessageBox.Show(t.Exception.InnerException.Message, RcLocalization.ReportGeneration_DuplicateTask_Error_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
					// The failure path reloads with 0 and the success path with -1; both reload
					// after the progress dialog has been closed.
					LoadData(0);
				}
				else
				{
					LoadData(-1);
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());

			SiAuto.Main.LeaveMethod(Level.Debug, this, "OnDuplicateTaskCommand");
		}

		private void OnTaskDeleted(TaskDeletedArgs task)
		{
			SiAuto.Main.EnterMethod(Level.Debug, this, "OnTaskDeleted");
			// A deleted task only triggers a reload with 0; the selection is not changed here.
			LoadData(0);
			SiAuto.Main.LeaveMethod(Level.Debug, this, "OnTaskDeleted");
		}

		private void OnGenerateReport(GenerateReportArgs generateReportArgs)
		{
			ReportId = generateReportArgs.ReportId;
			ReportType = generateReportArgs.Type;
			ReportName = generateReportArgs.Name;
			// For a localized title T, a name "Sales" and a type "Daily" give the header "T -
			// Sales (Daily)".
			ReportHeader = RcLocalization.ReportGeneration_Title + " - " + generateReportArgs.Name + " (" + generateReportArgs.Type + ")";

			// The report fields are set before the reload and before the show message, so both
			// already see the new report.
			LoadData(0);

			Messenger.Default.Send(new ShowReportGenerationArgs { ReportId = generateReportArgs.ReportId, Name = generateReportArgs.Name, Type = generateReportArgs.Type });
		}

		#endregion Duplicate Task Command

		private void OnCloseCommand()
		{
			SiAuto.Main.EnterMethod(Level.Debug, this, "OnCloseCommand");
			Messenger.Default.Send(new ResetTaskPanelArgs());
			SiAuto.Main.LeaveMethod(Level.Debug, this, "OnCloseCommand");
		}

		#region Duplicate Task

		// Duplicates an existing task in the DB and in Windows Task Scheduler
		private void OnDuplicateTask()
		{
			SiAuto.Main.EnterMethod(Level.Debug, this, "OnDuplicateTask");

			// Duplicate task in DB
			ModelsAndContracts.ModelsDto.TaskDto newTask = reportConfigRepository.DuplicateTask(SelectedTask.TaskId);

			// SelectedTask is read here on the worker thread, so it describes the task that was
			// selected when the command started only if the selection does not change meanwhile.
			SiAuto.Main.LogMessage(SelectedTask.TaskName + "(Id: " + SelectedTask.TaskId.ToString() + ") has been in DB duplicated successfully. New Task: " + newTask.Name + "(Id: " + newTask.Task_ID.ToString() + ")");

			// Duplicate task in Windows Task Scheduler
			NorderiaHandler.CreateNorderiaTask(newTask.Task_ID);

			SiAuto.Main.LogMessage(SelectedTask.TaskName + " has been in Windows Task Planner duplicated successfully. New Task: " + newTask.NameInTaskPlanner);

			SiAuto.Main.LeaveMethod(Level.Debug, this, "OnDuplicateTask");
		}

		#endregion Duplicate Task

		#region Generate Report

		public RelayCommand GenerateReportCommand
		{
			get { return generateReportCommand ?? (generateReportCommand = new RelayCommand(OnGenerateReportCommand)); }
		}

		public RelayCommand GenerateReportsCommand
		{
			get { return generateReportsCommand ?? (generateReportsCommand = new RelayCommand(OnGenerateReportsCommand)); }
		}

		public RelayCommand GenerateLiveReportCommand
		{
			get { return generateLiveReportCommand ?? (generateLiveReportCommand = new RelayCommand(OnGenerateLiveReport)); }
		}

		private void OnGenerateReportsCommand()
		{
			// The period comes from the task's RangeCode: CalendarParser gives the first and last
			// day, and the grouping is the task's Range. The message is sent and the method
			// returns without waiting for any result.
			Messenger.Default.Send(new ExecuteTaskWithNewData { TaskId = SelectedTask.TaskId, TaskName = SelectedTask.TaskName, SessionId = -1, ReportType = ReportType, FirstDay = CalendarParser.GetFirstDay(SelectedTask.RangeCode), LastDay = CalendarParser.CalculateLastDay(SelectedTask.RangeCode), Groupierung = SelectedTask.Range });
		}

		private void OnGenerateReportCommand()
		{
			SiAuto.Main.EnterMethod(Level.Debug, this, "OnGenerateReportCommand");
			RaiseWorkStartedEvent();

			ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_GenerateReport;
			ProgressDialogVm.ProgressMessage = string.Format(RcLocalization.ProgressDialog_ProgressMessage_GenerateReport, SelectedTask.TaskName);

			// Generation runs on a worker thread while the progress dialog is shown; the
			// continuation below runs on the UI thread's context.
			var generateTask = System.Threading.Tasks.Task.Factory.StartNew(OnGenerateReportService);
			generateTask.ContinueWith(t =>
			{
				RaiseWorkEndedEvent();

				if (t.Exception == null)
				{
					// After a successful run the last execution date is read back from the
					// repository, so the task entry shows the value stored by the run.
					SelectedTask.LastExecutionDate = reportConfigRepository.GetLastExecutionDate(SelectedTask.TaskId);

					// The success text names the recipients when TaskEmails holds non-whitespace
					// text, and otherwise uses the no-recipient variant.
					string successMessage = !string.IsNullOrWhiteSpace(SelectedTask.TaskEmails)
						                        ? string.Format(RcLocalization.ReportGeneration_Finish_Message_Text, SelectedTask.TaskEmails)
						                        : RcLocalization.ReportGeneration_Finish_Message_Text_NoRecipient;

					MessageBox.Show(successMessage, RcLocalization.ReportGeneration_Finish_Message_Caption, MessageBoxButton.OK, MessageBoxImage.Information);
				}
				else
				{
					MessageBox.Show(t.Exception.InnerException.Message, RcLocalization.ReportGeneration_Error_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());

			SiAuto.Main.LeaveMethod(Level.Debug, this, "OnGenerateReportCommand");
		}

		private void OnGenerateReportService()
		{
			// Called on the worker thread started in OnGenerateReportCommand, with the report type
			// set for the current report.
			ReportingService.GenerateReport(SelectedTask.TaskId, ReportType);
		}

		private void OnGenerateLiveReport()
		{
			// Unlike the other generate commands, this call runs directly on the thread that
			// invoked the command, with no progress dialog or continuation.
			ReportingService.GenerateLiveReport(SelectedTask.TaskId, SelectedTask.TaskName);
		}

		#endregion Generate Report

		#region SaveTaskCommand

		public RelayCommand SaveTaskCommand
		{
			// Created on first access, like the other commands.
			get { return saveTaskCommand ?? (saveTaskCommand = new RelayCommand(OnSaveTaskCommand)); }
		}

		private RelayCommand saveTaskCommand;

		#endregion SaveTaskCommand
	}
}

/*
 * Shows one historical task session and loads the runs recorded for its session. Setting TaskId to
 * a positive value fetches the task through the repository, which feeds TaskName. If a task is
 * found, it also starts a background load of runs into the Runs collection. Selecting or
 * deselecting the entry broadcasts the session id. The run query reads sessionId, so SessionId
 * must be set before TaskId for the load to target the right session.
 */
using System;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.MessengerArgs;
using GalaSoft.MvvmLight.Messaging;
using System.ComponentModel;
using System.Windows;

namespace ReportingConfig.UI.ViewModels.ItemTemplates {
	public class HistoricalTaskEntryViewModel : ViewModelBase {
		private readonly IReportConfigRepository reportConfigRepository;
		private int sessionId;
		private int taskId;
		private DateTime firstDay;
		private DateTime lastDay;
		private string language;
		private string range;
		private bool isSelected;
		private bool isFocused;

		/// <summary>
		/// Source of TaskName. It is replaced on each positive TaskId and becomes null when the
		/// repository returns null.
		/// </summary>
		private TaskDto originalTask;
		/// <summary>
		/// A single collection instance that is cleared and refilled in place, so bindings to Runs
		/// never need to rebind.
		/// </summary>
		private readonly ObservableCollection<RunDto> runs = new ObservableCollection<RunDto>();

		public HistoricalTaskEntryViewModel(IReportConfigRepository reportConfigRepository) {
			this.reportConfigRepository = reportConfigRepository;
		}

		public const string SessionIdPropertyName = "SessionId";
		public int SessionId {
			get {
				return sessionId;
			}
			set {
				if(sessionId == value) {
					return;
				}
				RaisePropertyChanging(SessionIdPropertyName);
				sessionId = value;
				RaisePropertyChanged(SessionIdPropertyName);
			}
		}

		public const string TaskIdPropertyName = "TaskId";
		public int TaskId {
			get {
				return taskId;
			}
			set {
				if(taskId == value) {
					return;
				}
				RaisePropertyChanging(TaskIdPropertyName);
				taskId = value;
				// Zero or negative ids skip the lookup and keep the previous originalTask. For id
				// 5, GetTask(5) runs. If it returns null, TaskName becomes empty and no runs are
				// loaded.
				if(taskId > 0) {
					originalTask = reportConfigRepository.GetTask(taskId);
					if(originalTask != null) {
						LoadRuns();
					}
				}
				RaisePropertyChanged(TaskIdPropertyName);
			}
		}
		public const string TaskNamePropertyName = "TaskName";
		public string TaskName {
			get {
				// Returns an empty string when no task has been loaded.
				return originalTask == null ? string.Empty : originalTask.Name;
			}
		}

		public const string FirstDayPropertyName = "FirstDay";
		public DateTime FirstDay {
			get {
				return firstDay;
			}
			set {
				if(firstDay == value) {
					return;
				}
				RaisePropertyChanging(FirstDayPropertyName);
				firstDay = value;
				RaisePropertyChanged(FirstDayPropertyName);
			}
		}

		public const string LastDayPropertyName = "LastDay";
		public DateTime LastDay {
			get {
				return lastDay;
			}
			set {
				if(lastDay == value) {
					return;
				}
				RaisePropertyChanging(LastDayPropertyName);
				lastDay = value;
				RaisePropertyChanged(LastDayPropertyName);
			}
		}

		public const string LanguagePropertyName = "Language";
		public string Language {
			get {
				return language;
			}
			set {
				if(language == value) {
					return;
				}
				RaisePropertyChanging(LanguagePropertyName);
				language = value;
				RaisePropertyChanged(LanguagePropertyName);
			}
		}

		public const string RangePropertyName = "Range";
		public string Range {
			get {
				return range;
			}
			set {
				if(range == value) {
					return;
				}
				RaisePropertyChanging(RangePropertyName);
				range = value;
				RaisePropertyChanged(RangePropertyName);
			}
		}

		public const string IsSelectedPropertyName = "IsSelected";
		public bool IsSelected {
			get {
				return isSelected;
			}
			set {
				if(isSelected == value) {
					return;
				}
				RaisePropertyChanging(IsSelectedPropertyName);
				isSelected = value;
				// The message carries only the session id, not the new state. Selecting and
				// deselecting both send it.
				Messenger.Default.Send(new HistoricalTaskSelectedChangedArgs {
					SessionId = sessionId,
				});
				RaisePropertyChanged(IsSelectedPropertyName);
			}
		}

		public const string IsFocusedPropertyName = "IsFocused";
		public bool IsFocused {
			get {
				return isFocused;
			}
			set {
				if(isFocused == value) {
					return;
				}
				RaisePropertyChanging(IsFocusedPropertyName);
				isFocused = value;
				RaisePropertyChanged(IsFocusedPropertyName);
			}
		}

		public ObservableCollection<RunDto> Runs {
			get {
				return runs;
			}
		}

		/// <summary>
		/// The repository query runs on a BackgroundWorker thread. The collection is updated in
		/// RunWorkerCompleted, which runs on the context that started the worker, usually the UI
		/// thread. LeaveMethod is logged right after the worker starts, not when the load finishes.
		/// </summary>
		public void LoadRuns() {
			SiAuto.Main.EnterMethod(Level.Debug, this, "LoadRuns");
			var worker = new BackgroundWorker();
			worker.DoWork += (sender, args) => {
								 // sessionId is read when DoWork actually runs, not when LoadRuns
								 // is called.
								 args.Result = reportConfigRepository.GetAllRuns(sessionId);
							 };
			worker.RunWorkerCompleted += (sender, args) => {
				Runs.Clear();
				// If GetAllRuns threw, reading args.Result here rethrows it wrapped in a
				// TargetInvocationException. Each run is copied into a new RunDto holding only the
				// five displayed fields.
				foreach(var run in (System.Collections.Generic.List<RunDto>)args.Result) {
					Runs.Add(new RunDto {
						CallDate = run.CallDate,
						CallType = run.CallType,
						Username = run.Username,
						Status = run.Status,
						Notes = run.Notes,
					});
				}
			};
			worker.RunWorkerAsync();
			SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadRuns");
		}
	}
}

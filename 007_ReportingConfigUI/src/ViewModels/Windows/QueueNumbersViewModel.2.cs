/*
 * Tracks which call numbers are assigned to one report's queue and which of them the user has
 * toggled. Messages set the report and queue being edited, load the entries on a background
 * worker, and report each toggle. Toggled entries go into a dirty list, and every change to that
 * list broadcasts its count and refreshes IsDirty and IsAllSelected. Saving writes each dirty
 * entry to the repository as an assign or a deassign, while cancel and ignore messages drop the
 * list. The ids set by OnQueueNumbersEdit must be in place before toggle or save messages can
 * match this instance.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;

namespace ReportingConfig.UI.ViewModels.Windows
{
	/// <summary>
	/// This class contains properties that a View can data bind to.
	/// <para>
	/// Use the <strong>mvvminpc</strong> snippet to add bindable properties to this ViewModel.
	/// </para>
	/// <para>
	/// You can also use Blend to data bind with the tool's support.
	/// </para>
	/// <para>
	/// See http://www.galasoft.ch/mvvm
	/// </para>
	/// </summary>
	public class QueueNumbersViewModel : ViewModelBase
	{
		/// <summary>
		/// The <see cref="SelectedQueueNumber" /> property's name.
		/// </summary>
		public const string SelectedQueueNumberPropertyName = "SelectedQueueNumber";

		/// <summary>
		/// The <see cref="IsAllSelected" /> property's name.
		/// </summary>
		public const string IsAllSelectedPropertyName = "IsAllSelected";

		private readonly IReportConfigRepository reportConfigRepository;

		private int reportId;
		private int queueId;

		private QueueNumberEntryViewModel selectedQueueNumber;
		private ObservableCollection<QueueNumberEntryViewModel> queueNumbers = new ObservableCollection<QueueNumberEntryViewModel>();

		private RelayCommand saveCommand;
		private RelayCommand cancelCommand;

		/// <summary>
		/// Entries toggled since the last load or save. A second toggle of the same entry removes
		/// it again, so toggling A twice leaves the list empty and IsDirty false.
		/// </summary>
		private readonly List<QueueNumberEntryViewModel> dirtyQueueNumbers = new List<QueueNumberEntryViewModel>();

		public QueueNumbersViewModel(IReportConfigRepository reportConfigRepository)
		{
			this.reportConfigRepository = reportConfigRepository;

			// The registrations are tied to this instance; handlers that act on one queue filter
			// by reportId and queueId.
			Messenger.Default.Register<QueueNumberSelectedChangedArgs>(this, OnQueueNumberSelectedChanged);
			Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
			Messenger.Default.Register<QueueNumbersEditArgs>(this, OnQueueNumbersEdit);
			Messenger.Default.Register<QueueSaveArgs>(this, OnQueueSave);
		}

		public string Header
		{
			get
			{
				string header = "Queue: ";

				// Queried from the repository on every read, using the current queueId.
				QueueDto queue = reportConfigRepository.GetQueueById(queueId);
				
				return header + queue.Name + " (" + queue.ID + ")";
			}
		}

		public ObservableCollection<QueueNumberEntryViewModel> QueueNumbers
		{
			get { return queueNumbers; }
			set
			{
				queueNumbers = value;

				RaisePropertyChanged("QueueNumbers");
			}
		}

		public QueueNumberEntryViewModel SelectedQueueNumber
        {
            get
            {
                return selectedQueueNumber;
            }

            set
            {
            	// Setting the same value returns early, so no change events are raised.
            	if (selectedQueueNumber == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedQueueNumberPropertyName);
                selectedQueueNumber = value;
                RaisePropertyChanged(SelectedQueueNumberPropertyName);
            }
        }

		/// <summary>
		/// Gets the IsDirty property.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				return dirtyQueueNumbers.Any();
			}
		}

		/// <summary>
		/// Sets and gets the IsAllSelected property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
		public bool? IsAllSelected
		{
			get
			{
				// An empty list reads as false; otherwise all selected gives true, none selected
				// gives false, and a mix gives null.
				if (QueueNumbers.Any())
				{
					if (QueueNumbers.All(sg => sg.Selected))
					{
						return true;
					}

					if (QueueNumbers.All(sg => !sg.Selected))
					{
						return false;
					}

					return null;
				}

				return false;
			}

			set
			{
				RaisePropertyChanging(IsAllSelectedPropertyName);

				// A null value is treated as false and clears every entry.
				if (!value.HasValue)
				{
					value = false;
				}

				// Only entries that differ are changed: with three entries of which two are
				// selected, setting true calls SetSelected(true) once.
				foreach (var queueNumberEntryViewModel in QueueNumbers.Where(qn => qn.Selected != value))
				{
					queueNumberEntryViewModel.SetSelected(value == true);
				}

				RaisePropertyChanged(IsAllSelectedPropertyName);
			}
		}

		/// <summary>
		/// Gets the SaveCommand.
		/// </summary>
		public RelayCommand SaveCommand
		{
			get
			{
				return saveCommand
					?? (saveCommand = new RelayCommand(OnSaveCommand));
			}
		}

		/// <summary>
		/// Gets the CancelCommand.
		/// </summary>
		public RelayCommand CancelCommand
		{
			get
			{
				return cancelCommand
					?? (cancelCommand = new RelayCommand(OnCancelCommand));
			}
		}

		private void OnSaveCommand()
		{
			Gurock.SmartInspect.SiAuto.Main.EnterMethod(this, "OnSaveCommand");

			// Each dirty entry is written from its own current state: selected entries are
			// assigned and the rest are deassigned.
			if (IsDirty)
			{
				foreach (var qn in dirtyQueueNumbers)
				{
					if (qn.Selected)
					{
						reportConfigRepository.AssignQueueNumber(reportId, queueId, qn.CallNumberId);
					}
					else
					{
						reportConfigRepository.DeassignQueueNumber(reportId, queueId, qn.CallNumberId);
					}
				}

				Messenger.Default.Send(new QueueNumbersSaveArgs { QueueId = queueId });
				
				ClearChanges();
			}

			// The close message is sent whether or not anything was saved.
			Messenger.Default.Send(new CloseWindowArgs());

			Gurock.SmartInspect.SiAuto.Main.LeaveMethod(this, "OnSaveCommand");
		}

		private void OnCancelCommand()
		{
			if (IsDirty)
			{
				// Clearing only drops the tracking; LoadData then reloads the stored assignments
				// so the entries lose the unsaved toggles.
				ClearChanges();
				LoadData();
			}

			Messenger.Default.Send(new CloseWindowArgs());
		}

		private void OnQueueSave(QueueSaveArgs queueSaveArgs)
		{
			Gurock.SmartInspect.SiAuto.Main.EnterMethod(this, "OnQueueSave");

			// Messages for any other report or queue id are ignored.
			if (queueSaveArgs.ReportId == reportId && queueSaveArgs.QueueId == queueId)
			{
				// Here the message's Selected value, not each entry's own state, decides whether
				// every dirty entry is assigned or deassigned.
				if (queueSaveArgs.Selected)
				{
					foreach (var qn in dirtyQueueNumbers)
					{
						reportConfigRepository.AssignQueueNumber(reportId, queueId, qn.CallNumberId);
					}
				}
				else
				{
					foreach (var qn in dirtyQueueNumbers)
					{
						reportConfigRepository.DeassignQueueNumber(reportId, queueId, qn.CallNumberId);
					}
				}

				ClearChanges();
			}

			Gurock.SmartInspect.SiAuto.Main.LeaveMethod(this, "OnQueueSave");
		}

		private void OnQueueNumbersEdit(QueueNumbersEditArgs queueNumbersEditArgs)
		{
			// A new queue or report is being edited, so toggles for the previous one are dropped
			// without saving, and the cleared count is sent for it before the ids change.
			if (dirtyQueueNumbers.Count > 0)
			{
				ClearChanges();
			}

			reportId = queueNumbersEditArgs.ReportId;
			queueId = queueNumbersEditArgs.QueueId;

			// Loading is asynchronous, so QueueNumbers is filled only when the worker completes.
			LoadData();
		}

		private void LoadData()
		{
			Gurock.SmartInspect.SiAuto.Main.EnterMethod(this, "LoadData");

			var worker = new BackgroundWorker();

			// DoWork runs on a pool thread and reads the ids at that time; RunWorkerCompleted is
			// raised on the synchronization context captured by RunWorkerAsync, where the bound
			// collection is refilled entry by entry.
			worker.DoWork += (sender, args) => { args.Result = reportConfigRepository.GetAllQueueNumbers(reportId, queueId); };
			worker.RunWorkerCompleted += (sender, args) =>
			                             	{
												QueueNumbers.Clear();

			                             		foreach (var queueNumberDto in (List<QueueNumberDto>) args.Result)
			                             		{
													QueueNumbers.Add(new QueueNumberEntryViewModel { ReportId = reportId, QueueId = queueId, CallNumberId = queueNumberDto.CallNumber_ID, Number = queueNumberDto.Number, Selected = queueNumberDto.Selected });
												}

												// The collection has changed, so the view re-reads
												// the derived tri-state value.
												RaisePropertyChanged(IsAllSelectedPropertyName);
											};
			worker.RunWorkerAsync();

			Gurock.SmartInspect.SiAuto.Main.LeaveMethod(this, "LoadData");
		}

		private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
		{
			// Drops the tracking only; the entries keep their current Selected values.
			ClearChanges();
		}

		private void OnQueueNumberSelectedChanged(QueueNumberSelectedChangedArgs queueNumberSelectedChangedArgs)
		{
			if (reportId == queueNumberSelectedChangedArgs.ReportId && queueId == queueNumberSelectedChangedArgs.QueueId)
			{
				// The message's Id is matched against CallNumberId; if nothing matches, the dirty
				// list is left alone, but the summary messages below are still sent.
				var queueNumberEntryViewModel = QueueNumbers.FirstOrDefault(qn => qn.CallNumberId == queueNumberSelectedChangedArgs.Id);

				if (queueNumberEntryViewModel != null)
				{
					// Remove returning false means the entry was clean, so it is added instead;
					// the list thus holds the entries toggled an odd number of times.
					if (!dirtyQueueNumbers.Remove(queueNumberEntryViewModel))
					{
						dirtyQueueNumbers.Add(queueNumberEntryViewModel);
					}

					TriggerChange();
				}

				// The other entries are compared with the new value; the two checks are
				// complements, so exactly one summary message is sent. Example: A and B are
				// selected and C becomes selected, so AllQueueNumbersSelectedArgs goes out with
				// Selected true; had B been unselected, SomeQueueNumbersSelectedArgs would go
				// instead. With no other entries, the All check passes.
				var queueNumbers = QueueNumbers.Where(qn => qn.CallNumberId != queueNumberSelectedChangedArgs.Id).ToList();

				if (queueNumbers.All(qn => qn.Selected == queueNumberSelectedChangedArgs.Selected))
				{
					Messenger.Default.Send(new AllQueueNumbersSelectedArgs { QueueId = queueId, Selected = queueNumberSelectedChangedArgs.Selected });
				}

				if (queueNumbers.Any(qn => qn.Selected != queueNumberSelectedChangedArgs.Selected))
				{
					Messenger.Default.Send(new SomeQueueNumbersSelectedArgs { QueueId = queueId });
				}
			}
		}

		private void ClearChanges()
		{
			dirtyQueueNumbers.Clear();

			TriggerChange();
		}

		private void TriggerChange()
		{
			RaisePropertyChanged("IsDirty");
			RaisePropertyChanged(IsAllSelectedPropertyName);

			// Listeners get the count after each change, zero after ClearChanges, tagged with the
			// current ids.
			Messenger.Default.Send(new QueueNumbersDirtyChangedArgs { ReportId = reportId, QueueId = queueId, NumOfDirtyQueueNumbers = dirtyQueueNumbers.Count });
		}
	}
}

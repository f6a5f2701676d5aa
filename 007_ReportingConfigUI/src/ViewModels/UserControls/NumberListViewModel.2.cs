/*
 * Keeps the list of call numbers for the currently selected report configuration and tracks which
 * entries the user has toggled since the last load or save. Messenger messages drive it. A
 * report-selection message reloads the list on a BackgroundWorker, and a number-selection message
 * toggles that entry in the pending-change set. Save and cancel messages whose Id matches the
 * current report take the same paths as the Save and Cancel commands. Saving runs on a background
 * task that assigns or deassigns each pending number through the repository and then empties the
 * set. Every change to that set refreshes IsDirty and IsAllSelected and broadcasts the pending
 * count.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using WpfComponentsvaldaNo.ProgressDialog;
using GalaSoft.MvvmLight.Command;
using Gurock.SmartInspect;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public class NumberListViewModel : ViewModelBasevaldaNo
    {
        public const string SelectedNumberPropertyName = "SelectedNumber";
        public const string IsAllSelectedPropertyName = "IsAllSelected";

        private readonly IReportConfigRepository reportConfigRepository;

        private int reportId;
        private string reportName;
        /// <summary>
        /// Holds the entries whose selection differs from the stored state; toggling an entry twice
        /// removes it again. Access is locked because Save reads and clears it on a worker thread
        /// while messages add to it.
        /// </summary>
        private readonly List<NumberEntryViewModel> dirtyNumbers = new List<NumberEntryViewModel>();
        private ObservableCollection<NumberEntryViewModel> numbers = new ObservableCollection<NumberEntryViewModel>();
        private NumberEntryViewModel selectedNumber;

        #region Constructors and destructor

        public NumberListViewModel (IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            Messenger.Default.Register<SelectedReportConfigChangedArgs>(this, OnSelectedReportConfigChanged);
            Messenger.Default.Register<NumberSelectedChangedArgs>(this, OnNumberSelectedChanged);

            // saving and canceling
            Messenger.Default.Register<NumbersSaveArgs>(this, OnNumbersSave);
            Messenger.Default.Register<ReportConfigCancelChangesArgs>(this, OnReportConfigCancelChanges);
            Messenger.Default.Register<ReportConfigSaveArgs>(this, OnReportConfigSave);
        }

        #endregion

        #region Properties

        public ObservableCollection<NumberEntryViewModel> Numbers
        {
            get { return numbers; }
            set
            {
                numbers = value;
                RaisePropertyChanged("Numbers");
            }
        }

        public NumberEntryViewModel SelectedNumber
        {
            get { return selectedNumber; }
            set
            {
                // Assigning the same instance returns early, so no change notifications are
                // raised.
                if (selectedNumber == value)
                    return;

                RaisePropertyChanging(SelectedNumberPropertyName);
                selectedNumber = value;
                RaisePropertyChanged(SelectedNumberPropertyName);
            }
        }

        public bool IsDirty
        {
            get { return dirtyNumbers.Any(); }
        }

        /// <summary>
        /// Three-state value for a select-all box: true when every entry is selected, false when
        /// none is or the list is empty, and null when mixed. For example, three entries with two
        /// selected give null.
        /// </summary>
        public bool? IsAllSelected
        {
            get
            {
                if (Numbers.Any())
                {
                    if (Numbers.All(sg => sg.Selected))
                    {
                        return true;
                    }
                    if (Numbers.All(sg => !sg.Selected))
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
                // A null assignment is treated as false, so setting null clears every selection.
                if (value == null)
                    value = false;
                // Only entries whose state differs from the target are touched, through
                // SetSelected rather than the Selected property.
                foreach (NumberEntryViewModel n in Numbers.Where(n => n.Selected != value))
                {
                    n.SetSelected(value == true);
                }
                RaisePropertyChanged(IsAllSelectedPropertyName);
            }
        }

        #endregion

        #region Commands

        #region Command Save

        private RelayCommand saveCommand;

        public RelayCommand SaveCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand));
            }
        }

        private void OnSaveCommand()
        {
            // With no pending changes, nothing happens and no progress dialog is shown.
            if (IsDirty)
            {
                RaiseWorkStartedEvent();
                ProgressDialogVm.Title = string.Format(RcLocalization.ProgressDialog_Title_SaveReport, reportName);
                ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_SaveNumbers;
                // Save runs on the thread pool. The continuation is scheduled on the caller's
                // synchronization context, so this must be called from a thread that has one. It
                // logs any fault and always ends the work, so the progress dialog closes even when
                // saving fails.
                Task.Factory.StartNew(Save)
                    .ContinueWith(t =>
                                  {
                                      if (t.IsFaulted)
                                      {
                                          SiAuto.Main.LogException(t.Exception);
                                      }
                                      SiAuto.Main.LogMessage("Closing Numbers Progressbar...");
                                      RaiseWorkEndedEvent();
                                  }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private void Save()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "Save");
            // Checked again because the pending set can be emptied, for example by a cancel,
            // between the command and the task starting.
            if (IsDirty)
            {
                lock (dirtyNumbers)
                {
                foreach (var n in dirtyNumbers)
                {
                    // A selected entry is assigned to the report and an unselected one is
                    // deassigned. An entry toggled off and saved is therefore removed from the
                    // report.
                    if (n.Selected)
                    {
                        reportConfigRepository.AssignNumber(reportId, n.CallNumberId);
                    }
                    else
                    {
                        reportConfigRepository.DeassignNumber(reportId, n.CallNumberId);
                    }
                }
                // Runs inside the lock, which is re-entrant for the same thread. If a repository
                // call throws, the loop stops here and the remaining entries stay pending.
                ClearChanges();
                }
            }
            SiAuto.Main.LeaveMethod(Level.Debug, this, "Save");
        }
        #endregion

        #region Command Cancel
        private RelayCommand cancelCommand;

        public RelayCommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommand));
            }
        }

        private void OnCancelCommand()
        {
            // Discards pending toggles and reloads from the repository, so the list shows the
            // stored state again.
            if (IsDirty)
            {
                ClearChanges();
                LoadData();
            }
        }
        #endregion
        #endregion

        #region Methods
        private void OnReportConfigCancelChanges(ReportConfigCancelChangesArgs reportConfigCancelChangesArgs)
        {
            // Messages for other reports are ignored; only the report currently shown reacts.
            if (reportId == reportConfigCancelChangesArgs.Id)
            {
                OnCancelCommand();
            }
        }

        private void OnReportConfigSave(ReportConfigSaveArgs reportConfigSaveArgs)
        {
            if (reportId == reportConfigSaveArgs.Id)
            {
                OnSaveCommand();
            }
        }

        private void OnNumbersSave(NumbersSaveArgs numbersSaveArgs)
        {
            if (reportId == numbersSaveArgs.Id)
            {
                OnSaveCommand();
            }
        }

        private void OnNumberSelectedChanged(NumberSelectedChangedArgs numberSelectedChangedArgs)
        {
            // Matched by CallNumberId; ids not in the current list are ignored.
            var number = Numbers.FirstOrDefault(n => n.CallNumberId == numberSelectedChangedArgs.Id);
            if (number != null)
            {
                var selectedNumber = number;
                lock (dirtyNumbers)
                {
                    // Remove returns true when the entry was already pending, so a second toggle
                    // cancels the first. Toggling one number on and then off sends counts of 1 and
                    // then 0.
                    if (!dirtyNumbers.Remove(selectedNumber))
                    {
                        dirtyNumbers.Add(selectedNumber);
                    }
                }
                TriggerChange();
            }
        }

        private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
        {
            // An Id of zero or less means no report is selected. The list and pending changes are
            // cleared, but reportId keeps its previous value.
            if (selectedReportConfigChangedArgs.Id <= 0)
            {
                Numbers.Clear();
                ClearChanges();
                return;
            }
            reportId = selectedReportConfigChangedArgs.Id;
            reportName = selectedReportConfigChangedArgs.Name;
            LoadData();
        }

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");
            // The repository is read on the worker thread, and the list is rebuilt in
            // RunWorkerCompleted on the thread that started the worker.
            var bg = new BackgroundWorker();
            bg.DoWork += (sender, args) =>
                         {
                             var numberDtos = reportConfigRepository.GetAllNumbers(reportId);
                             args.Result = numberDtos;
                         };
            bg.RunWorkerCompleted += (sender, args) =>
                                     {
                                         // If GetAllNumbers threw, reading Result rethrows that
                                         // error wrapped in a TargetInvocationException.
                                         var numberDtos = (List<NumberDto>)args.Result;
                                         // The existing collection is cleared and refilled rather
                                         // than replaced, so bindings to this instance keep
                                         // working.
                                         Numbers.Clear();
                                         foreach (var numberDto in numberDtos)
                                         {
                                             Numbers.Add(new NumberEntryViewModel
                                                         {
                                                             CallNumberId = numberDto.CallNumber_ID,
                                                             Number = numberDto.Number,
                                                             ActiveFrom = numberDto.ActiveFrom,
                                                             ActiveTo = numberDto.ActiveTo,
                                                             Selected = numberDto.Selected
                                                         });
                                         }
                                         // The select-all state depends on the new entries and
                                         // must be refreshed after they are added.
                                         RaisePropertyChanged(IsAllSelectedPropertyName);
                                     };
            bg.RunWorkerAsync();
            // Logged as soon as the worker is started, before the data has arrived.
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }

        private void ClearChanges()
        {
            lock (dirtyNumbers)
            {
                dirtyNumbers.Clear();
            }
            // Raised after the lock is released; subscribers see a count of zero.
            TriggerChange();
        }

        private void TriggerChange()
        {
            RaisePropertyChanged("IsDirty");
            RaisePropertyChanged(IsAllSelectedPropertyName);
            // Broadcasts the report id with the number of pending changes. The count is read here
            // without taking the lock.
            Messenger.Default.Send(new NumbersDirtyChangedArgs
                                   {
                                       ReportId = reportId,
                                       NumOfDirtyNumbers = dirtyNumbers.Count
                                   });
        }
        #endregion
    }
}

/*
 * Holds the call numbers for the currently selected report and records which of them have changed
 * selection, so those changes can be written to the repository or discarded. Messenger messages
 * drive the flow: a report-selection message loads that report's numbers on a background worker,
 * and save or cancel messages act only when their id matches the stored report id. Saving runs the
 * assign and deassign calls on a pool task and then clears the change list. Every clear of the
 * change list re-raises the dirty state and broadcasts the remaining change count.
 */
namespace ReportingConfig.UI.ViewModels.UserControls
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    
    using GalaSoft.MvvmLight.Messaging;
    
    using ReportingConfig.ModelsAndContracts;
    using ReportingConfig.UI.MessengerArgs;
    using ReportingConfig.UI.ViewModels.ItemTemplates;
    using ReportingConfig.ModelsAndContracts.Contracts;

    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using ReportingConfig.ModelsAndContracts.ModelsDto;
    using WpfComponentsvaldaNo.ProgressDialog;
    using Gurock.SmartInspect;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using ReportingConfig.ModelsAndContracts.Properties;

    public partial class NumberListViewModel : ViewModelBasevaldaNo
    {
        public NumberListViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
            // Registers this instance with the default messenger for four message types, so the
            // handlers below run whenever any sender broadcasts one.
            Messenger.Default.Register<SelectedReportConfigChangedArgs>(this, OnSelectedReportConfigChanged);
            Messenger.Default.Register<NumberSelectedChangedArgs>(this, OnNumberSelectedChanged);
            Messenger.Default.Register<NumbersSaveArgs>(this, OnNumbersSave);
            Messenger.Default.Register<ReportConfigCancelChangesArgs>(this, OnReportConfigCancelChanges);
        }




        public const string SelectedNumberPropertyName = "SelectedNumber";
        public const string IsAllSelectedPropertyName = "IsAllSelected";

        private readonly IReportConfigRepository reportConfigRepository;
        /// <summary>
        /// Stays 0 until a positive id arrives; the save and cancel handlers compare incoming ids
        /// with it to ignore messages meant for other reports.
        /// </summary>
        private int reportId;
        private string reportName;
        private NumberEntryViewModel selectedNumber;
        private RelayCommand saveCommand;
        private RelayCommand cancelCommand;
        /// <summary>
        /// Entries whose Selected value is written on save: selected ones are assigned, the rest
        /// deassigned. Its count is what TriggerChange broadcasts.
        /// </summary>
        private readonly List<NumberEntryViewModel> dirtyNumbers = new List<NumberEntryViewModel>();
        private ObservableCollection<NumberEntryViewModel> numbers = new ObservableCollection<NumberEntryViewModel>();

        public ObservableCollection<NumberEntryViewModel> Numbers
        {
            get
            {
                return numbers;
            }
            set
            {
                numbers = value;
                RaisePropertyChanged(() => Numbers);
            }
        }
        
        public NumberEntryViewModel SelectedNumber
        {
            get
            {
                return selectedNumber;
            }

            set
            {
                // Setting the same reference again returns before either notification is raised.
                if (selectedNumber == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedNumberPropertyName);
                selectedNumber = value;
                RaisePropertyChanged(SelectedNumberPropertyName);
            }
        }

        /// <summary>
        /// Gets the SaveCommand.
        /// </summary>
        public RelayCommand SaveCommand
        {
            get
            {
                // Created on first access and then cached, so bindings always receive the same
                // command instance.
                return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand));
            }
        }

        /// <summary>
        /// Gets the CancelCommand.
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommand));
            }
        }

        private void OnSaveCommand()
        {
            // A save with no pending changes does nothing, so no progress dialog opens.
            if (IsDirty)
            {
                RaiseWorkStartedEvent();

                ProgressDialogVm.Title = string.Format(RcLocalization.ProgressDialog_Title_SaveReport, reportName);
                ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_SaveNumbers;

                // Runs Save on a thread-pool task so the repository calls happen off the calling
                // thread.
                var task = Task.Factory.StartNew(Save);

                // The continuation is scheduled on the synchronization context captured here, so
                // it runs back on the calling thread. Work-ended is raised whether or not the save
                // failed, and a fault logs the exception and shows its innermost message.
                task.ContinueWith(t =>
                {
                    SiAuto.Main.LogMessage("Closing Numbers Progressbar...");
                    RaiseWorkEndedEvent();
                    if (t.IsFaulted)
                    {
                        SiAuto.Main.LogException(t.Exception);
                        System.Windows.MessageBox.Show(t.Exception.GetBaseException().Message);
                    }
                },
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private void Save()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, nameof(Save));

            if (IsDirty)
            {
                // If a repository call throws, the loop stops before ClearChanges, so the changes
                // remain pending and the task completes as faulted.
                foreach (var dirtyNumber in dirtyNumbers)
                {
                    if (dirtyNumber.Selected)
                    {
                        reportConfigRepository.AssignNumber(reportId, dirtyNumber.CallNumberId);
                    }
                    else
                    {
                        reportConfigRepository.DeassignNumber(reportId, dirtyNumber.CallNumberId);
                    }
                }

                // Runs only after every pending change was written, resetting the count to 0.
                ClearChanges();
            }

            SiAuto.Main.LeaveMethod(Level.Debug, this, nameof(Save));
        }

        private void OnCancelCommand()
        {
            if (IsDirty)
            {
                // Discards the pending changes and then reloads from the repository, so entries
                // whose Selected value was changed in memory are replaced by their stored state.
                ClearChanges();
                LoadData();
            }
        }

        private void OnReportConfigCancelChanges(ReportConfigCancelChangesArgs reportConfigCancelChangesArgs)
        {
            // For example, with reportId 5 a cancel message carrying Id 7 is ignored.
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
            // Only a message for the loaded report triggers the same save path as the Save
            // command.
            if (reportId == numbersSaveArgs.Id)
            {
                OnSaveCommand();
            }
        }


        private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
        {
            // Only a positive id selects a report. For 0 or a negative id the list is emptied and
            // the pending changes are dropped without contacting the repository.
            if (selectedReportConfigChangedArgs.Id > 0)
            {
                this.reportId = selectedReportConfigChangedArgs.Id;
                this.reportName = selectedReportConfigChangedArgs.Name;
                LoadData();
            }
            else
            {
                Numbers.Clear();
                ClearChanges();
            }
        }

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, nameof(LoadData));
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            // DoWork runs on a worker thread and passes the repository result on through
            // args.Result.
            worker.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.GetAllNumbers(reportId);
            };
            // RunWorkerCompleted repopulates the existing Numbers collection in place rather than
            // assigning a new one, so Numbers never raises its own change here.
            worker.RunWorkerCompleted += (sender, args) =>
            {
                List<NumberDto> numberDtos = (List<NumberDto>)args.Result;
                Numbers.Clear();
                foreach (var number in numberDtos)
                {
                    Numbers.Add(new NumberEntryViewModel
                    { CallNumberId = number.CallNumber_ID,
                        Number = number.Number,
                        ActiveFrom = number.ActiveFrom,
                        ActiveTo = number.ActiveTo,
                        Selected = number.Selected
                    }
                    );
                }
                // Notifies bindings of IsAllSelected once the rebuilt list is complete.
                this.RaisePropertyChanged(IsAllSelectedPropertyName);

            };
            worker.RunWorkerAsync();
            // The method returns right after starting the worker, so this leave log comes before
            // the data has arrived.
            SiAuto.Main.LeaveMethod(Level.Debug, this, nameof(LoadData));
        }



        private void ClearChanges()
        {
            dirtyNumbers.Clear();
            // Clearing always notifies listeners, even when the list was already empty.
            TriggerChange();
        }

        private void TriggerChange()
        {
            this.RaisePropertyChanged(nameof(IsDirty));
            this.RaisePropertyChanged(IsAllSelectedPropertyName);
            // Other view models receive the report id with the current number of changed entries,
            // which is 0 right after a save or cancel.
            Messenger.Default.Send(
                    new NumbersDirtyChangedArgs
                    {
                        ReportId = this.reportId,
                        NumOfDirtyNumbers = dirtyNumbers.Count
                    });
        }

    }
}

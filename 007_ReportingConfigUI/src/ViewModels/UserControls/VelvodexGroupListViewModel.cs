/*
 * Lists the Velvodex groups of the selected report configuration as checkable entries and saves
 * pending assignment changes through the repository. Messenger broadcasts drive it. A selection
 * message with a positive id starts an asynchronous load, save and cancel messages act only for
 * the loaded report id, and an ignore message discards pending edits. Entries in
 * dirtyVelvodexGroups are the pending edits: Save maps each to an assign or deassign call, then
 * ClearChanges empties the list and TriggerChange broadcasts the count. LoadData records the
 * report id it was started for and drops a result that arrives after another report was selected.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public partial class VelvodexGroupListViewModel : WpfComponentsvaldaNo.ProgressDialog.ViewModelBasevaldaNo
    {
        #region public members

        /// <summary>
        /// Must equal the SelectedVelvodexGroup property name, because the setter raises its change
        /// events with this string.
        /// </summary>
        public const string SelectedVelvodexGroupPropertyName = "SelectedVelvodexGroup";
        public const string IsAllSelectedPropertyName = "IsAllSelected";

        #endregion

        #region private fields
        
        private readonly IReportConfigRepository reportConfigRepository;
        private VelvodexGroupEntryViewModel selectedVelvodexGroup;
        /// <summary>
        /// LoadData clears and refills this collection rather than replacing it.
        /// </summary>
        private ObservableCollection<VelvodexGroupEntryViewModel> velvodexGroups = new ObservableCollection<VelvodexGroupEntryViewModel>();
        /// <summary>
        /// Save issues one repository call per entry here, and TriggerChange reports its Count.
        /// </summary>
        private readonly List<VelvodexGroupEntryViewModel> dirtyVelvodexGroups = new List<VelvodexGroupEntryViewModel>();
        private RelayCommand saveCommand;
        private RelayCommand cancelCommand;

        /// <summary>
        /// Both the filter for incoming messages and the target of every repository call; only
        /// positive ids are ever stored.
        /// </summary>
        private int reportId;
        private string reportName;

        #endregion

        #region constructor

        /// <summary>
        /// Every instance registers for these broadcasts; the handlers compare ids where a message
        /// targets one report.
        /// </summary>
        public VelvodexGroupListViewModel(IReportConfigRepository reportConfigRepository)
        {            
            this.reportConfigRepository = reportConfigRepository;
            Messenger.Default.Register<SelectedReportConfigChangedArgs>(this, OnSelectedReportConfigChanged);
            Messenger.Default.Register<VelvodexGroupSelectedChangedArgs>(this, OnVelvodexGroupSelectedChanged);            
            Messenger.Default.Register<VelvodexGroupsSaveArgs>(this, OnVelvodexGroupsSave);
            Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
            Messenger.Default.Register<ReportConfigCancelChangesArgs>(this, OnReportConfigCancelChanges);
        }

        #endregion

        #region public properties

        public ObservableCollection<VelvodexGroupEntryViewModel> VelvodexGroups
        {
            get { return velvodexGroups; }
            set
            {
                velvodexGroups = value;
                RaisePropertyChanged(() => VelvodexGroups);
            }
        }

        public VelvodexGroupEntryViewModel SelectedVelvodexGroup
        {
            get { return selectedVelvodexGroup; }
            set
            {
                // Returning early on the same value avoids raising change events for a no-op
                // write.
                if (selectedVelvodexGroup == value) return;

                // Raised before assignment, so listeners still see the previous group.
                RaisePropertyChanging(SelectedVelvodexGroupPropertyName);
                selectedVelvodexGroup = value;
                RaisePropertyChanged(SelectedVelvodexGroupPropertyName);
            }
        }

        public RelayCommand SaveCommand
        {
            get
            {
                // Created lazily once; later reads return the same instance.
                return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand));
            }
        }

        public RelayCommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommand));
            }
        }

        #endregion

        #region private methods

        private void OnSaveCommand()
        {
            // An empty pending list means no dialog and no task.
            if (IsDirty)
            {
                RaiseWorkStartedEvent();

                // Show progress dialog.
                ProgressDialogVm.Title = string.Format(ModelsAndContracts.Properties.RcLocalization.ProgressDialog_Title_SaveReport, reportName);
                ProgressDialogVm.ProgressMessage = ModelsAndContracts.Properties.RcLocalization.ProgressDialog_ProgressMessage_SaveVelvodexGroups;

                // Usage of Task.ContinueWith() is safer than RunWorkerCompleted. The synchronization context of the GUI
                // thread can be used.
                Task task = Task.Factory.StartNew(Save);
                // Runs on the synchronization context captured when OnSaveCommand ran, so
                // OnSaveCommand must be called from a thread that has one. A fault is only logged
                // here, and the dialog closes either way.
                task.ContinueWith((task2) => {
                    if (task2.IsFaulted)
                    {
                        SiAuto.Main.LogException(task2.Exception);
                    }
                    SiAuto.Main.LogMessage("Closing Velvodex Group Progressbar...");
                    RaiseWorkEndedEvent();
                }, TaskScheduler.FromCurrentSynchronizationContext());                
            }
        }

        /// <summary>
        /// Runs on a pool thread. Each pending group yields AssignVelvodexGroup if Selected, else
        /// DeassignVelvodexGroup, for reportId. ClearChanges follows the loop, so one failing call
        /// leaves every pending edit in place.
        /// </summary>
        private void Save()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "Save");

            if (IsDirty)
            {
                foreach (VelvodexGroupEntryViewModel velvodexGroup in dirtyVelvodexGroups)
                {
                    if (velvodexGroup.Selected)
                    {
                        reportConfigRepository.AssignVelvodexGroup(reportId, velvodexGroup.VelvodexGroupId);
                    }
                    else
                    {
                        reportConfigRepository.DeassignVelvodexGroup(reportId, velvodexGroup.VelvodexGroupId);
                    }
                }
                ClearChanges();
            }

            SiAuto.Main.LeaveMethod(Level.Debug, this, "Save");
        }

        /// <summary>
        /// Discards pending edits and reloads the stored assignments, which replaces the edited
        /// entries; it does nothing if nothing is pending.
        /// </summary>
        private void OnCancelCommand()
        {
            if (IsDirty)
            {
                ClearChanges();
                LoadData();
            }
        }

        private void OnReportConfigCancelChanges(ReportConfigCancelChangesArgs reportConfigCancelChangesArgs)
        {
            if (reportId == reportConfigCancelChangesArgs.Id)
            {
                OnCancelCommand();
            }
        }

        /// <summary>
        /// Because there is no id filter, all instances clear their pending lists, while the
        /// entries keep their edited Selected values.
        /// </summary>
        private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
        {
            ClearChanges();
        }

        private void OnReportConfigSave(ReportConfigSaveArgs reportConfigSaveArgs)
        {
            // Filters on the loaded report id before taking the command path.
            if (reportId == reportConfigSaveArgs.Id) { OnSaveCommand(); }
        }

        private void OnVelvodexGroupsSave(VelvodexGroupsSaveArgs velvodexGroupsSaveArgs)
        {
            if (reportId == velvodexGroupsSaveArgs.Id) { OnSaveCommand(); }
        }                

        private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
        {
            // Zero or negative ids clear the view and pending edits without touching reportId or
            // reportName. For example, after report 7 an id of 0 broadcasts ReportId 7 with a
            // count of 0.
            if (selectedReportConfigChangedArgs.Id <= 0)
            {
                VelvodexGroups.Clear();
                ClearChanges();
            }
            else 
            {
                this.reportId = selectedReportConfigChangedArgs.Id;
                this.reportName = selectedReportConfigChangedArgs.Name;                
                LoadData();
            }
        }

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");

            BackgroundWorker worker = new BackgroundWorker();
            // Records the id at call time. The worker queries with it, and the completion handler
            // compares it with the current reportId. If a load for 3 starts and the user then
            // picks 4, the result for 3 arrives with 3 != 4 and is dropped, leaving the load for 4
            // to fill the list.
            var loadReportId = reportId;
            worker.DoWork += (object sender, DoWorkEventArgs args) => {
                args.Result = reportConfigRepository.GetAllVelvodexGroups(loadReportId);
            };
            worker.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs args) => {
                if (loadReportId != reportId)
                {
                    return;
                }
                // The clear happens only after the stale check, so an older result never wipes a
                // newer list.
                VelvodexGroups.Clear();
                // The cast requires GetAllVelvodexGroups to return a List<VelvodexGroupDto>.
                var assignedVelvodexGroups = (List<VelvodexGroupDto>)args.Result;
                foreach (VelvodexGroupDto velvodexGroup in assignedVelvodexGroups)
                {
                    VelvodexGroups.Add(new VelvodexGroupEntryViewModel()
                    {
                        VelvodexGroupId = velvodexGroup.VelvodexGroup_ID,
                        Name = velvodexGroup.Name,
                        Selected = velvodexGroup.Selected
                    });
                }

                // IsAllSelected is re-announced because the entries it is evaluated from have just
                // been replaced.
                RaisePropertyChanged(() => IsAllSelected);
            };

            worker.RunWorkerAsync();

            // Logged before the load completes, because the worker runs asynchronously.
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");            
        }

        private void ClearChanges()
        {
            dirtyVelvodexGroups.Clear();
            TriggerChange();
        }

        private void TriggerChange()
        {
            RaisePropertyChanged(() => IsDirty);
            RaisePropertyChanged(() => IsAllSelected);

            // Broadcasts the pending count for the current reportId, which is 0 after any
            // ClearChanges.
            Messenger.Default.Send(new VelvodexGroupsDirtyChangedArgs() { ReportId = this.reportId, NumOfDirtyVelvodexGroups = dirtyVelvodexGroups.Count });
        }

        #endregion
    }
}

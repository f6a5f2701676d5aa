/*
 * Keeps the Velvodex group checklist for the selected report config and records which groups the
 * user has toggled since the last load, save or cancel. Messenger messages drive it. A report
 * selection change loads the groups on a background worker. Each group-toggle message flips that
 * group's membership in the dirty list. Save and cancel messages whose id matches the current
 * report run the Save and Cancel command paths. All edits of the dirty list go through
 * TriggerChange, which refreshes IsDirty and IsAllSelected and broadcasts the dirty count for the
 * current report.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using ReportingConfig.ModelsAndContracts.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public class VelvodexGroupListViewModel : ViewModelBasevaldaNo
    {
        /// <summary>
        /// Must match the property names exactly, because they are passed to the
        /// change-notification calls.
        /// </summary>
        public const string SelectedVelvodexGroupPropertyName = "SelectedVelvodexGroup";
        public const string IsAllSelectedPropertyName = "IsAllSelected";
        
        private readonly IReportConfigRepository reportConfigRepository;

        private VelvodexGroupEntryViewModel selectedVelvodexGroup;

        private RelayCommand saveCommand;
        private RelayCommand cancelCommand;

        /// <summary>
        /// Current report id, only ever assigned from a positive id. Save and cancel messages for
        /// any other id are ignored.
        /// </summary>
        private int reportId;
        private string reportName;

        /// <summary>
        /// A group enters this list on its first change message and leaves on the next. A group
        /// that is ticked and then unticked is therefore clean again. The list is locked because
        /// Save reads it on a task thread.
        /// </summary>
        private readonly List<VelvodexGroupEntryViewModel> dirtyVelvodexGroups = new List<VelvodexGroupEntryViewModel>();

        private ObservableCollection<VelvodexGroupEntryViewModel> velvodexGroups = new ObservableCollection<VelvodexGroupEntryViewModel>();

        public VelvodexGroupListViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            Messenger.Default.Register<SelectedReportConfigChangedArgs>(this, OnSelectedReportConfigChanged);
            Messenger.Default.Register<VelvodexGroupSelectedChangedArgs>(this, OnVelvodexGroupSelectedChanged);
            // VelvodexGroupsSaveArgs and the report-wide save/cancel messages are filtered by
            // report id in their handlers; the ignore message is not.
            Messenger.Default.Register<VelvodexGroupsSaveArgs>(this, OnVelvodexGroupsSave);
            Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
            Messenger.Default.Register<ReportConfigCancelChangesArgs>(this, OnReportConfigCancelChanges);
            Messenger.Default.Register<ReportConfigSaveArgs>(this, OnReportConfigSave);
        }

        #region Binding properties

        public ObservableCollection<VelvodexGroupEntryViewModel> VelvodexGroups
        {
            get { return velvodexGroups; }
            set 
            { 
                velvodexGroups = value;
                RaisePropertyChanged("VelvodexGroups");
            }
        }

        public VelvodexGroupEntryViewModel SelectedVelvodexGroup
        {
            get { return selectedVelvodexGroup; }
            set
            {
                if (selectedVelvodexGroup == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedVelvodexGroupPropertyName);
                selectedVelvodexGroup = value;
                RaisePropertyChanged(SelectedVelvodexGroupPropertyName);     
            }
        }

        public bool IsDirty
        {
            get 
            { 
                return dirtyVelvodexGroups.Any();
            }
        }

        /// <summary>
        /// Returns true if every group is ticked and null for a mix. It returns false if none are
        /// ticked and also for an empty list, so an empty list never shows as indeterminate.
        /// </summary>
        public bool? IsAllSelected
        {
            get
            {
                if(VelvodexGroups.Any())
                {
                    if (VelvodexGroups.All(sg => sg.Selected))
                    {
                        return true;
                    }

                    if (VelvodexGroups.All(sg => !sg.Selected))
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

                // A null request from a three-state checkbox becomes false, so the mixed state
                // leads to unticking all groups.
                if (!value.HasValue)
                {
                    value = false;
                }

                // Groups already in the target state are skipped. With 4 groups, 1 ticked, and
                // target false, only that one gets SetSelected(false).
                foreach(var velvodexGroup in VelvodexGroups.Where(sg => sg.Selected != value))
                {
                    // Value can no longer be null here; this converts it to a plain bool.
                    var selected = value == true ? true : false;
                    velvodexGroup.SetSelected(selected);
                }

                RaisePropertyChanged(IsAllSelectedPropertyName);
            }
        }

        public RelayCommand SaveCommand
        {
            // Built on first access and reused afterwards.
            get { return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand)); }
        }

        public RelayCommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommand)); }
        }

        #endregion

        #region Command implementations

        /// <summary>
        /// Returns without any work if nothing is dirty. The continuation is scheduled with
        /// FromCurrentSynchronizationContext, which throws if the caller has no synchronization
        /// context, so callers must be on the UI thread.
        /// </summary>
        private void OnSaveCommand()
        {
            if (IsDirty)
            {
                RaiseWorkStartedEvent();

                ProgressDialogVm.Title = string.Format(RcLocalization.ProgressDialog_Title_SaveReport, reportName);
                ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_SaveVelvodexGroups;

                // The continuation runs whether Save completed or faulted. Here the fault is
                // logged first and the progress dialog is closed afterwards.
                Task.Factory.StartNew(Save).ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        SiAuto.Main.LogException(t.Exception);
                    }

                    SiAuto.Main.LogMessage("Closing Velvodex Group Progressbar...");
                    RaiseWorkEndedEvent();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Runs off the UI thread over dirtyVelvodexGroups; one repository call per toggled group,
        /// assign if now ticked, deassign if not, then the list is cleared.
        /// </summary>
        private void Save()
        {
            // IsDirty is read again because the task may run after more toggle or clear messages
            // have arrived.
            SiAuto.Main.EnterMethod(Level.Debug, this, "Save");

            if (IsDirty)
            {
                // Holding the lock keeps toggle and clear messages from changing the list during
                // the loop. The nested lock in ClearChanges is reentrant on this thread.
                lock (dirtyVelvodexGroups)
                {
                foreach (var velvodexGroupEntryViewModel in dirtyVelvodexGroups)
                {
                    if (velvodexGroupEntryViewModel.Selected)
                    {
                        reportConfigRepository.AssignVelvodexGroup(reportId, velvodexGroupEntryViewModel.VelvodexGroupId);
                    }
                    else
                    {
                        reportConfigRepository.DeassignVelvodexGroup(reportId, velvodexGroupEntryViewModel.VelvodexGroupId);
                    }
                }

                // Reached only when every repository call returned; if one throws, the list keeps
                // all its entries.
                ClearChanges();
                }
            }

            SiAuto.Main.LeaveMethod(Level.Debug, this, "Save");
        }

        /// <summary>
        /// Drops the toggles and reloads the groups so the ticks show the stored assignments again.
        /// Does nothing when nothing is dirty.
        /// </summary>
        private void OnCancelCommand()
        {
            if (IsDirty)
            {
                ClearChanges();
                LoadData();
            }
        }

        #endregion

        #region Message handling

        private void OnReportConfigCancelChanges(ReportConfigCancelChangesArgs reportConfigCancelChangesArgs)
        {
            if (reportId == reportConfigCancelChangesArgs.Id)
            {
                OnCancelCommand();
            }
        }

        /// <summary>
        /// Clears the dirty list for any report and does not reload, so the displayed ticks remain
        /// as edited.
        /// </summary>
        private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
        {
            ClearChanges();
        }

        private void OnReportConfigSave(ReportConfigSaveArgs reportConfigSaveArgs)
        {
            if (reportId == reportConfigSaveArgs.Id)
            {
                OnSaveCommand();
            }
        }

        private void OnVelvodexGroupsSave(VelvodexGroupsSaveArgs velvodexGroupsSaveArgs)
        {
            if (reportId == velvodexGroupsSaveArgs.Id)
            {
                OnSaveCommand();
            }
        }

        /// <summary>
        /// A group id that matches no loaded group is ignored.
        /// </summary>
        private void OnVelvodexGroupSelectedChanged(VelvodexGroupSelectedChangedArgs velvodexGroupSelectedChangedArgs)
        {
            var velvodexGroup = VelvodexGroups.FirstOrDefault(sg => sg.VelvodexGroupId == velvodexGroupSelectedChangedArgs.Id);
            if (velvodexGroup != null)
            {
                lock (dirtyVelvodexGroups)
                {
                    // Remove returns false if the group is absent, and only then is it added.
                    // Group B toggled once gives [B]; toggled again gives [].
                    if (!dirtyVelvodexGroups.Remove(velvodexGroup))
                    {
                        dirtyVelvodexGroups.Add(velvodexGroup);
                    }
                }

                TriggerChange();
            }
        }

        private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
        {
            // An id of 0 or less empties the groups and the dirty list. reportId and reportName
            // are left unchanged.
            if(selectedReportConfigChangedArgs.Id <= 0)
            {
                VelvodexGroups.Clear();
                ClearChanges();
                return;
            }

            reportId = selectedReportConfigChangedArgs.Id;
            reportName = selectedReportConfigChangedArgs.Name;

            LoadData();                
        }

        #endregion

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");

            var backgroundWorker = new BackgroundWorker();
            // A copy of reportId taken when loading starts. If another report is selected before
            // the worker finishes, the two no longer match and the stale result is dropped.
            var loadReportId = reportId;

            backgroundWorker.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.GetAllVelvodexGroups(loadReportId);
            };
            // Raised on the context that called RunWorkerAsync, so VelvodexGroups can be changed
            // here.
            backgroundWorker.RunWorkerCompleted += (sender, args) =>
            {
                if (loadReportId != reportId)
                {
                    return;
                }

                VelvodexGroups.Clear();
                // Assumes the repository returns a List<VelvodexGroupDto>; an exception from DoWork is
                // rethrown when Result is read here.
                foreach (VelvodexGroupDto velvodexGroupDto in (List<VelvodexGroupDto>) args.Result)
                {
                    // The repository field VelvodexGroup_ID becomes VelvodexGroupId, the key used
                    // by the toggle handler.
                    VelvodexGroups.Add(new VelvodexGroupEntryViewModel
                    {
                        VelvodexGroupId = velvodexGroupDto.VelvodexGroup_ID,
                        Name = velvodexGroupDto.Name,
                        Selected = velvodexGroupDto.Selected
                    });
                }

                // A freshly loaded list can change the tri-state, so the header is refreshed.
                RaisePropertyChanged(IsAllSelectedPropertyName);
            };
            backgroundWorker.RunWorkerAsync();

            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }

        /// <summary>
        /// After this, IsDirty is false and listeners receive a count of 0.
        /// </summary>
        private void ClearChanges()
        {
            lock (dirtyVelvodexGroups)
            {
                dirtyVelvodexGroups.Clear();
            }
            TriggerChange();
        }

        /// <summary>
        /// Raises IsDirty and IsAllSelected and sends VelvodexGroupsDirtyChangedArgs with the
        /// current report id and the number of dirty groups.
        /// </summary>
        private void TriggerChange()
        {
            RaisePropertyChanged("IsDirty");
            RaisePropertyChanged(IsAllSelectedPropertyName);

            Messenger.Default.Send(new VelvodexGroupsDirtyChangedArgs
            {
                ReportId = reportId,
                NumOfDirtyVelvodexGroups = dirtyVelvodexGroups.Count
            });
        }
    }
}

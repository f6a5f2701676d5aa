/*
 * Keeps the list of custom filters for the selected report configuration, tracks which entries
 * have unsaved changes, and writes those changes back through the repository. Messenger messages
 * drive it. A report selection change loads the entries on a BackgroundWorker, and
 * selection-change and field-dirty messages add entries to the dirty list or remove them. Save,
 * cancel and ignore messages then persist the changes, reload the entries or drop the marks. Each
 * change to the dirty list goes through TriggerChange, which raises IsDirty and broadcasts the
 * dirty count. Saving runs on a Task, with the progress dialog started before it and ended in a
 * continuation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using WpfComponentsvaldaNo.ProgressDialog;
using Gurock.SmartInspect;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public class CustomFilterListViewModel : ViewModelBasevaldaNo
    {
        public const string SelectedCustomFilterName = "SelectedCustomFilter";
        
        private readonly IReportConfigRepository reportConfigRepository;
        
        private ObservableCollection<CustomFilterEntryViewModel> customFilters =
        new ObservableCollection<CustomFilterEntryViewModel>();

        /// <summary>
        /// Entries whose selection or field assignments differ from what was loaded. Save walks
        /// this list on a worker task while message handlers may change it, so every change to it
        /// is made under a lock on the list. IsDirty is true while the list holds any entry.
        /// </summary>
        private readonly List<CustomFilterEntryViewModel> dirtyCustomFilters = new List<CustomFilterEntryViewModel>();
        private CustomFilterEntryViewModel selectedCustomFilter;
        private RelayCommand saveCommand, cancelCommand, addCommand;

        private int reportId;
        private string reportName;

        /// <summary>
        /// Ids of filters whose Selected value came back null from a load.
        /// OnCustomFilterSelectedChanged uses it so that a second selection change does not unmark
        /// these entries. It is cleared only when the selected report changes.
        /// </summary>
        private readonly List<int> customFilterOriginSelectedNull = new List<int>();

        /// <summary>
        /// Registers each handler with the default messenger, with this instance as recipient.
        /// Messages for other reports arrive here too, so the save and cancel handlers compare the
        /// message Id with reportId.
        /// </summary>
        public CustomFilterListViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            Messenger.Default.Register<SelectedReportConfigChangedArgs>(this, OnSelectedReportConfigChanged);
            Messenger.Default.Register<NewCustomFilterAddedArgs>(this, OnNewCustomFilterAdded);
            Messenger.Default.Register<CustomFilterSelectedChangedArgs>(this, OnCustomFilterSelectedChanged);
            Messenger.Default.Register<CustomFilterFieldsDirtyChangedArgs>(this, OnCustomFilterFieldsDirtyChanged);
            Messenger.Default.Register<CustomFilterFieldsSaveArgs>(this, OnCustomFilterFieldsSave);
            Messenger.Default.Register<CustomFilterSavedArgs>(this, OnCustomFilterSaved);
            Messenger.Default.Register<CustomFilterDeleteArgs>(this, OnCustomFilterDelete);
            Messenger.Default.Register<CustomFiltersSaveArgs>(this, OnCustomFiltersSave);
            Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
            Messenger.Default.Register<ReportConfigCancelChangesArgs>(this, OnReportConfigCancelChanges);
            Messenger.Default.Register<ReportConfigSaveArgs>(this, OnReportConfigSave);
        }

        /// <summary>
        /// Saves only when the request names the report currently loaded here.
        /// </summary>
        private void OnCustomFiltersSave(CustomFiltersSaveArgs customFiltersSaveArgs)
        {
            if (reportId == customFiltersSaveArgs.Id)
            {
                OnSaveCommand();
            }
        }

        /// <summary>
        /// Removes the matching entry, deletes the filter in the repository and drops its dirty
        /// mark. If no entry matches, itemToRemove is null, nothing is removed from the lists and
        /// only the repository delete runs. The id is not checked against the current report.
        /// </summary>
        private void OnCustomFilterDelete(CustomFilterDeleteArgs customFilterDeleteArgs)
        {
            SiAuto.Main.EnterMethod(this, "OnCustomFilterDelete");

            var itemToRemove = CustomFilters.FirstOrDefault(lf => lf.CustomFilterId == customFilterDeleteArgs.Id);
            CustomFilters.Remove(itemToRemove);

            reportConfigRepository.DeleteCustomFilter(customFilterDeleteArgs.Id);

            lock (dirtyCustomFilters)
            {
                // TriggerChange fires only when the entry really was dirty, so deleting a clean
                // filter leaves the broadcast count alone.
                if (dirtyCustomFilters.Remove(itemToRemove))
                {
                    TriggerChange();
                }
            }

            SiAuto.Main.LeaveMethod(this, "OnCustomFilterDelete");
        }

        private void OnCustomFilterSaved(CustomFilterSavedArgs obj)
        {
            // A saved custom filter, whichever one it is, causes a full reload of the current
            // report's list from the repository.
            LoadData();
        }

        /// <summary>
        /// Fetches the new filter and appends it under the current reportId without marking it
        /// dirty. Nothing is added when the repository returns null.
        /// </summary>
        private void OnNewCustomFilterAdded(NewCustomFilterAddedArgs newCustomFilterAddedArgs)
        {
            SiAuto.Main.EnterMethod(this, "OnNewCustomFilterAdded");

            var newCustomFilter = reportConfigRepository.GetCustomFilterById(newCustomFilterAddedArgs.Id);

            if (newCustomFilter != null)
            {
                CustomFilters.Add(new CustomFilterEntryViewModel
                {
                    ReportId = reportId,                                                      
                    CustomFilterId = newCustomFilter.CustomFilter_ID, Name = newCustomFilter.Name,
                    Selected = newCustomFilter.Selected
                });
            }
            SiAuto.Main.LeaveMethod(this, "OnNewCustomFilterAdded");

        }

        #region Properties

        public ObservableCollection<CustomFilterEntryViewModel> CustomFilters
        {
            get
            {
                return customFilters;
            }
            set
            {
                customFilters = value;
                RaisePropertyChanged("CustomFilters");
            }
        }

        public CustomFilterEntryViewModel SelectedCustomFilter
        {
            get
            {
                return selectedCustomFilter;
            }
            set
            {
                // Assigning the same instance again raises no notifications. Otherwise changing is
                // raised before the assignment and changed after it.
                if (selectedCustomFilter == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedCustomFilterName);
                selectedCustomFilter = value;
                RaisePropertyChanged(SelectedCustomFilterName);
            }
        }

        public bool IsDirty
        {
            get { return dirtyCustomFilters.Any(); }
        }

        public RelayCommand SaveCommand
        {
            // Each command is created on first access and reused afterwards.
            get { return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand)); }
        }

        public RelayCommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommand)); }
        }

        public RelayCommand AddCommand
        {
            get { return addCommand ?? (addCommand = new RelayCommand(OnAddCommand)); }
        }

        #endregion Properties

        #region Save, Cancel

        /// <summary>
        /// Does nothing when no entry is dirty. Otherwise it starts the progress dialog and runs
        /// Save on a thread-pool task. The continuation runs on the synchronization context of the
        /// calling thread. On failure it logs the innermost exception, and it always ends the work,
        /// so the dialog closes even after an error.
        /// </summary>
        private void OnSaveCommand()
        {
            if (IsDirty)
            {
                RaiseWorkStartedEvent();
                ProgressDialogVm.Title = string.Format("Save Report ({0})", reportName);
                ProgressDialogVm.ProgressMessage = "Saving Custom Filter Fields...";
                Task.Factory.StartNew(Save).ContinueWith(t =>
                {
                    if (t.IsFaulted && t.Exception != null)
                    {
                        SiAuto.Main.LogException(t.Exception.GetBaseException());
                    }
                    RaiseWorkEndedEvent();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Writes each dirty entry: Selected true assigns all of the filter's fields to the report,
        /// false removes them all, and null writes nothing. ClearChanges runs inside the same lock,
        /// which the same thread may take again. A handler waiting on the lock therefore resumes
        /// only after both the writes and the clear. If a repository call throws, the clear is
        /// skipped and the entries stay dirty.
        /// </summary>
        private void Save()
        {
            SiAuto.Main.EnterMethod(this, "Save");

            if (IsDirty)
            {
                lock (dirtyCustomFilters)
                {
                foreach (var customFilter in dirtyCustomFilters)
                {
                    if (customFilter.Selected == true)
                    {
                        reportConfigRepository.AssignAllCustomFilterFields(reportId, customFilter.CustomFilterId);
                    }
                    else if (customFilter.Selected == false)
                    {
                        reportConfigRepository.DeassignAllCustomFilterFields(reportId, customFilter.CustomFilterId);
                    }
                }
                ClearChanges();
                }
            }

            SiAuto.Main.LeaveMethod(this, "Save");
        }

        /// <summary>
        /// Drops the marks first and then reloads, so the entries show stored values again. Both
        /// steps are skipped when nothing is dirty.
        /// </summary>
        private void OnCancelCommand()
        {
            if (IsDirty)
            {
                ClearChanges();
                LoadData();
            }
        }

        /// <summary>
        /// Only broadcasts an add request; this view model does not create the filter itself.
        /// </summary>
        private void OnAddCommand()
        {
            Messenger.Default.Send(new NewCustomFilterAddArgs());
        }

        private void OnReportConfigCancelChanges(ReportConfigCancelChangesArgs reportConfigCancelChangesArgs)
        {
            if (reportId == reportConfigCancelChangesArgs.Id)
            {
                OnCancelCommand();
            }
        }

        /// <summary>
        /// After a filter's fields were saved, refreshes the matching entry with the
        /// report-specific values from the repository. The dirty list is untouched, because field
        /// dirtiness is reported separately through OnCustomFilterFieldsDirtyChanged.
        /// </summary>
        private void OnCustomFilterFieldsSave(CustomFilterFieldsSaveArgs customFilterFieldsSaveArgs)
        {
            SiAuto.Main.EnterMethod(this, "OnCustomFilterFieldsSave");

            var dirtyItem = CustomFilters.FirstOrDefault(q => q.CustomFilterId == customFilterFieldsSaveArgs.CustomFilterId);

            if (dirtyItem != null)
            {
                var customFilterDto = reportConfigRepository.GetCustomFilterInReportById(reportId, customFilterFieldsSaveArgs.CustomFilterId);
                dirtyItem.ReportId = reportId;
                dirtyItem.CustomFilterId = customFilterDto.CustomFilter_ID;
                dirtyItem.Name = customFilterDto.Name;
                dirtyItem.Selected = customFilterDto.Selected;
            }

            SiAuto.Main.LeaveMethod(this, "OnCustomFilterFieldsSave");
        }

        /// <summary>
        /// Drops all dirty marks without reloading and without checking the report id, so the
        /// entries keep the values they show.
        /// </summary>
        private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
        {
            ClearChanges();
        }

        /// <summary>
        /// Mirrors a field-level dirty count onto the filter entry: zero unmarks it, and any
        /// positive count marks it once. For example, counts 2, 1 and 0 in turn add the entry,
        /// change nothing, then remove it.
        /// </summary>
        private void OnCustomFilterFieldsDirtyChanged(CustomFilterFieldsDirtyChangedArgs customFilterFieldsDirtyChangedArgs)
        {
            var dirtyItem = CustomFilters.FirstOrDefault(q => q.CustomFilterId == customFilterFieldsDirtyChangedArgs.CustomFilterId);

            if (dirtyItem != null)
            {
                lock (dirtyCustomFilters)
                {
                    if (customFilterFieldsDirtyChangedArgs.NumOfDirtyCustomFilterFields == 0)
                    {
                        // custom filter fields not dirty anymore, Remove dirty custom filter
                        dirtyCustomFilters.Remove(dirtyItem);
                        // This runs even when the entry was not in the list, which resends an
                        // unchanged count.
                        TriggerChange();
                    }
                    else
                    {
                        if (!dirtyCustomFilters.Contains(dirtyItem))
                        {
                            dirtyCustomFilters.Add(dirtyItem);
                            TriggerChange();
                        }
                    }
                }
            }
        }

        private void OnReportConfigSave(ReportConfigSaveArgs reportConfigSaveArgs)
        {
            if (reportId == reportConfigSaveArgs.Id)
            {
                OnSaveCommand();
            }
        }
        #endregion Save, Cancel

        #region Event Handling

        /// <summary>
        /// Treats each selection change as a toggle. The first message marks the entry, and the
        /// next one unmarks it as a return to the loaded value. For example, a filter loaded as
        /// true that is unchecked gets marked, and checking it again unmarks it. Entries whose
        /// loaded value was null stay marked on the second message.
        /// </summary>
        private void OnCustomFilterSelectedChanged(CustomFilterSelectedChangedArgs customFilterSelectedChangedArgs)
        {
            var dirtyItem = CustomFilters.FirstOrDefault(q => q.CustomFilterId == customFilterSelectedChangedArgs.Id);
            if (dirtyItem != null)
            {
                lock (dirtyCustomFilters)
                {
                    if (!dirtyCustomFilters.Contains(dirtyItem))
                    {
                        dirtyCustomFilters.Add(dirtyItem);
                        TriggerChange();
                    }
                    else
                    {
                        if (!customFilterOriginSelectedNull.Contains(customFilterSelectedChangedArgs.Id))
                        {
                            // Remove dirty custom filter, if the user toggled back to origin value
                            dirtyCustomFilters.Remove(dirtyItem);
                            TriggerChange();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An Id of zero or less means no report. In that case the list and the dirty marks are
        /// cleared, while reportId keeps its old value. Otherwise the id and name are stored before
        /// LoadData, which reads reportId.
        /// </summary>
        private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
        {
            // Null-origin ids belong to the previous report, so they are cleared before any
            // reload.
            customFilterOriginSelectedNull.Clear();
            if (selectedReportConfigChangedArgs.Id <= 0)
            {
                CustomFilters.Clear();
                ClearChanges();
            }
            else
            {
                reportId = selectedReportConfigChangedArgs.Id;
                reportName = selectedReportConfigChangedArgs.Name;
                LoadData();
            }
        }

        /// <summary>
        /// Reads the filters on a BackgroundWorker and rebuilds the list in RunWorkerCompleted, on
        /// the context LoadData was called from. loadReportId fixes the report being loaded, and a
        /// result for a report no longer selected is dropped. Example: a load for 5 starts and
        /// report 7 is selected; the completion for 5 sees reportId 7 and returns, leaving the list
        /// to the load for 7.
        /// </summary>
        private void LoadData()
        {
            SiAuto.Main.EnterMethod(this, "LoadData");
            var loadReportId = reportId;
            var bw = new BackgroundWorker();

            bw.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.GetAllCustomFilters(loadReportId);
            };

            bw.RunWorkerCompleted += (sender, args) =>
            {
                    if (loadReportId != reportId)
                    {
                        return;
                    }
                    CustomFilters.Clear();
                    foreach (var lfDto in (List<ModelsAndContracts.ModelsDto.CustomFilterDto>)args.Result)
                    {
                        CustomFilters.Add(new CustomFilterEntryViewModel
                        {
                            ReportId = loadReportId,
                            CustomFilterId = lfDto.CustomFilter_ID,
                            Name = lfDto.Name,
                            Selected = lfDto.Selected
                        });
                        // Records null-origin filters for the toggle rule in
                        // OnCustomFilterSelectedChanged.
                        if (lfDto.Selected == null)
                            customFilterOriginSelectedNull.Add(lfDto.CustomFilter_ID);
                    }
                };
            bw.RunWorkerAsync();
            SiAuto.Main.LeaveMethod(this, "LoadData");
        }

        /// <summary>
        /// Clears under the lock, then notifies outside it.
        /// </summary>
        private void ClearChanges()
        {
            lock (dirtyCustomFilters)
            {
                dirtyCustomFilters.Clear();
            }
            TriggerChange();
        }

        /// <summary>
        /// Raises IsDirty and broadcasts the current dirty count tagged with reportId, so listeners
        /// can tell which report has how many unsaved filters.
        /// </summary>
        private void TriggerChange()
        {
            RaisePropertyChanged("IsDirty");

            var customFiltersDirtyChangedArgs = new CustomFiltersDirtyChangedArgs { ReportId = reportId, NumOfDirtyCustomFilters = dirtyCustomFilters.Count };

            Messenger.Default.Send(customFiltersDirtyChangedArgs);
        }
        #endregion Event Handling
    }
}

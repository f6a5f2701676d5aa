/*
 * Keeps the category filter list for the selected report and tracks which entries the user has
 * toggled. A SelectedReportConfigChangedArgs message loads the list on a BackgroundWorker. Toggle
 * messages move entries in or out of a dirty list. Saving runs the repository assign or deassign
 * calls on a task and then empties that list, while cancelling empties it and reloads. Each change
 * to the dirty list ends in TriggerChange, which raises IsDirty and IsAllSelected and broadcasts
 * the dirty count for the current report.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;
using Gurock.SmartInspect;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public class CategoryFilterListViewModel : ViewModelBasevaldaNo
    {
        #region Constants and Fields

        public const string SelectedCategoryFilterPropertyName = "SelectedCategoryFilter";
        public const string IsAllSelectedPropertyName = "IsAllSelected";

        /// <summary>
        /// Entries toggled an odd number of times since the last load or save. Access is locked
        /// because Save reads and clears it on a task thread while messages change it on the
        /// calling thread.
        /// </summary>
        private readonly List<CategoryFilterEntryViewModel> dirtyCategoryFilters =
            new List<CategoryFilterEntryViewModel>();

        private readonly IReportConfigRepository reportConfigRepository;
        /// <summary>
        /// Id of the report whose filters are shown. A selection message with an id of zero or less
        /// clears the list but leaves this value unchanged.
        /// </summary>
        private int reportId;
        private string reportName;
        private ObservableCollection<CategoryFilterEntryViewModel> categoryFilter =
           new ObservableCollection<CategoryFilterEntryViewModel>();
        private CategoryFilterEntryViewModel selectedCategoryFilter;
       
        private RelayCommand saveCommand;
        private RelayCommand cancelCommand;

        #endregion
        #region  Constructor

        public CategoryFilterListViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            // Save, cancel and category-filter save messages carry a report id and are handled
            // only when it equals reportId. The ignore and toggle messages are not filtered by
            // report.
            Messenger.Default.Register<SelectedReportConfigChangedArgs>(this, OnSelectedReportConfigChanged);
            Messenger.Default.Register<CategoryFilterSelectedChangedArgs>(this, OnCategoryFilterSelectedChanged);
            Messenger.Default.Register<CategoryFiltersSaveArgs>(this, OnCategoryFiltersSave);
            Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
            Messenger.Default.Register<ReportConfigCancelChangesArgs>(this, OnReportConfigCancelChanges);
            Messenger.Default.Register<ReportConfigSaveArgs>(this, OnReportConfigSave);
        }

        #endregion
        #region  Properties

        public ObservableCollection<CategoryFilterEntryViewModel> CategoryFilters
        {
            get
            {
                return categoryFilter;
            }
            set
            {
                categoryFilter = value; 
                RaisePropertyChanged("CategoryFilters");
            }
        }
        public CategoryFilterEntryViewModel SelectedCategoryFilter
        {
            get
            {
                return selectedCategoryFilter;
            }
            set
            {
                if (selectedCategoryFilter == value)
                {
                    return;
                }
                RaisePropertyChanging(SelectedCategoryFilterPropertyName);
                selectedCategoryFilter = value;
                RaisePropertyChanged(SelectedCategoryFilterPropertyName);
            }
        }
        public bool IsDirty
        {
            get
            {
                return dirtyCategoryFilters.Any();
            }
        }

        /// <summary>
        /// Tri-state summary for a select-all checkbox. With three entries and two selected it
        /// returns null. An empty list returns false rather than true.
        /// </summary>
        public bool? IsAllSelected
        {
            get
            {
                if (CategoryFilters.Any())
                {
                    if (CategoryFilters.All(sg => sg.Selected))
                    {
                        return true;
                    }
                    if (CategoryFilters.All(sg => sg.Selected == false))
                    {
                        return false;
                    }
                    return null;
                }
                return false;
            }

            // A null value is treated as false, so clicking an indeterminate box deselects
            // everything. Only entries whose state differs from the target get SetSelected.
            set
            {
                RaisePropertyChanging(IsAllSelectedPropertyName);
                if (value.HasValue == false) value = false;
                foreach (CategoryFilterEntryViewModel tf in CategoryFilters.Where(tf => tf.Selected != value))
                {
                    tf.SetSelected(value == true);
                }
                RaisePropertyChanged(IsAllSelectedPropertyName);
            }
        }

        public RelayCommand SaveCommand
        {
            get
            {
                // Created on first access and cached, so bindings always receive the same
                // instance.
                return saveCommand ??
                       (saveCommand = new RelayCommand(OnSaveCommand));
            }
        }

        public RelayCommand CancelCommand
        {
            get
            {
                return cancelCommand ??
                       (cancelCommand = new RelayCommand(OnCancelCommand));
            }
        }

        #endregion
        #region  Private methods

        /// <summary>
        /// Does nothing when no entry is dirty. FromCurrentSynchronizationContext needs a current
        /// synchronization context, so this must be called on the UI thread. The continuation then
        /// ends the progress dialog there whether Save succeeded or faulted.
        /// </summary>
        private void OnSaveCommand()
        {
            if (IsDirty)
            {
                RaiseWorkStartedEvent();
                ProgressDialogVm.Title = String.Format(RcLocalization.ProgressDialog_Title_SaveReport, reportName);
                ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_SaveCategoryFilter;
                System.Threading.Tasks.Task.Factory.StartNew(Save).ContinueWith(t =>
                {
                    SiAuto.Main.LogMessage("Closing Category Filter Progressbar...");
                    RaiseWorkEndedEvent();
                    if (t.IsFaulted)
                    {
                        SiAuto.Main.LogException(t.Exception.GetBaseException());
                    }
                }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// For each dirty entry this assigns the filter when it is now selected and deassigns it
        /// otherwise. For example, filter 5 loaded unchecked and then ticked leads to
        /// AssignCategoryFilter(reportId, 5). The dirty list is cleared only after every call
        /// returns. If a call throws, the entries stay dirty and the exception ends up on the
        /// faulted task.
        /// </summary>
        private void Save()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "Save");
            if (IsDirty)
            {
                lock (dirtyCategoryFilters)
                {
                foreach (CategoryFilterEntryViewModel tf in dirtyCategoryFilters)
                {

                    if (tf.Selected)
                    {
                        reportConfigRepository.AssignCategoryFilter(reportId, tf.CategroyFilterId);
                    }
                    else
                    {
                        reportConfigRepository.DeassignCategoryFilter(reportId, tf.CategroyFilterId);
                    }
                }
                ClearChanges();
                }
            }
            SiAuto.Main.LeaveMethod(Level.Debug, this, "Save");
        }
         /// <summary>
         /// Reloading from the repository restores the saved selection, which reverts the
         /// checkboxes the user changed. Clearing first means the reload starts with nothing marked
         /// dirty.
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
         /// Discards the pending changes without reloading, for whichever report is shown.
         /// </summary>
         private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
        {
           ClearChanges();
        }

         private void OnCategoryFilterSelectedChanged(CategoryFilterSelectedChangedArgs categoryFilterSelectedChangedArgs)
         {
             // Entries are matched by filter id, and an id not in the current list is ignored.
             CategoryFilterEntryViewModel tf = CategoryFilters.FirstOrDefault(tf1 => tf1.CategroyFilterId == categoryFilterSelectedChangedArgs.Id);
             if (tf != null)
             {
                lock (dirtyCategoryFilters)
                {
                    // Toggling adds or removes an entry. Ticking and then unticking the same
                    // filter removes it again, so IsDirty returns to false.
                    if (!dirtyCategoryFilters.Remove(tf))
                    {
                        dirtyCategoryFilters.Add(tf);
                    }
                }
                TriggerChange();
            }
         }

         private void OnReportConfigSave(ReportConfigSaveArgs reportConfigSaveArgs)
         {
            if (reportId == reportConfigSaveArgs.Id)
            {
                OnSaveCommand();
            }   
         }

         private void OnCategoryFiltersSave(CategoryFiltersSaveArgs categoryFiltersSaveArgs)
         {
             if (reportId == categoryFiltersSaveArgs.Id)
             {
                 OnSaveCommand();
             }   
         }

         private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
         {
            // An id of zero or less clears the list. reportId keeps its previous value, so the
            // dirty-count message sent by ClearChanges still names the last report.
            if (selectedReportConfigChangedArgs.Id <= 0)
            {
                CategoryFilters.Clear();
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
            // The id is captured when the load starts. If the user selects report 9 while report 7
            // is loading, report 7's result arrives with loadReportId 7 against reportId 9 and is
            // dropped. This keeps a slow load from replacing a newer list.
            var loadReportId = reportId;
            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += delegate(object sender, DoWorkEventArgs args)
            {
                args.Result = reportConfigRepository.GetAllCategoryFilters(loadReportId);
            };
            backgroundWorker.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs args)
            {
                if (loadReportId != reportId)
                {
                    return;
                }
                // RunWorkerCompleted is raised on the thread that started the worker, so the bound
                // collection is updated there.
                CategoryFilters.Clear();
                foreach (CategoryFilterDto item in (List<CategoryFilterDto>) args.Result)
                {
                    CategoryFilters.Add(
                        new CategoryFilterEntryViewModel()
                            {
                                CategroyFilterId = item.CategoryFilter_ID,
                                Name = item.Name,
                                Selected = item.Selected
                            });
                }
                // IsAllSelected is computed from the entries, so it has to be raised again after
                // the list is rebuilt.
                RaisePropertyChanged(IsAllSelectedPropertyName);
            };
            backgroundWorker.RunWorkerAsync();
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }

        /// <summary>
        /// Empties the dirty list under the lock, then notifies listeners. When called from Save,
        /// this also runs on the task thread.
        /// </summary>
        private void ClearChanges()
        {
            lock (dirtyCategoryFilters)
            {
                dirtyCategoryFilters.Clear();
            }
            TriggerChange();
        }

        /// <summary>
        /// Raises IsAllSelected as well as IsDirty because a toggle can change the select-all
        /// state. The message tells other views how many filters of reportId have unsaved changes,
        /// and a count of zero means none.
        /// </summary>
        private void TriggerChange()
         {
            RaisePropertyChanged("IsDirty");
            RaisePropertyChanged(IsAllSelectedPropertyName);
            Messenger.Default.Send(new CategoryFiltersDirtyChangedArgs
                                       {
                                           ReportId = reportId,
                                           NumOfDirtyCategoryFilters = dirtyCategoryFilters.Count
                                       });
         }

        #endregion
    }
}

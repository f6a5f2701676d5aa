/*
 * Keeps the project filters of the report chosen elsewhere in the UI and records which entries
 * have had their selection toggled since the last load or save. Messenger messages drive it: a
 * report change reloads the list on a background worker, selection messages toggle entries in and
 * out of the dirty list, and save, cancel, ignore, add and delete messages act on that list. Save
 * writes each dirty entry to the repository as an assign or a deassign on a background task while
 * a progress dialog is shown, then empties the dirty list. Changes to the dirty list are announced
 * through IsDirty, IsAllSelected and a ProjectFiltersDirtyChangedArgs message carrying the count.
 */
#region

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using WpfComponentsvaldaNo.ProgressDialog;
using System.Threading.Tasks;
using ReportingConfig.ModelsAndContracts.Properties;

#endregion

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public class ProjectFilterListViewModel : ViewModelBasevaldaNo
    {
        public const string ReportIdPropertyName = "ReportId";
        public const string SelectedProjectFilterPropertyName = "SelectedProjectFilter";
        public const string IsAllSelectedPropertyName = "IsAllSelected";

        /// <summary>
        /// Entries whose selection differs from what was loaded, each held at most once. The list
        /// is also the lock object shared by the UI-thread handlers and Save, which runs on a
        /// worker thread.
        /// </summary>
        private readonly List<ProjectFilterEntryViewModel> dirtyProjectFilters = new List<ProjectFilterEntryViewModel>();
        private readonly IReportConfigRepository reportConfigRepository;
        private ObservableCollection<ProjectFilterEntryViewModel> projectFilters =
            new ObservableCollection<ProjectFilterEntryViewModel>();

        private int reportId;
        private string reportName;
        private ProjectFilterEntryViewModel selectedProjectFilter;
        private RelayCommand saveCommand;
        private RelayCommand cancelCommand;
        private RelayCommand addCommand;

        /// <summary>
        /// The save and cancel handlers act only when the message's Id equals ReportId. The
        /// ignore-changes handler clears the dirty list whatever report the message names.
        /// </summary>
        public ProjectFilterListViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            Messenger.Default.Register<SelectedReportConfigChangedArgs>(this, OnReportConfigIdChanged);

            Messenger.Default.Register<ProjectFilterSelectedChangedArgs>(this, OnProjectFilterSelectedChanged);

            Messenger.Default.Register<ProjectFiltersSaveArgs>(this, OnProjectFiltersSave);
            Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
            Messenger.Default.Register<ReportConfigCancelChangesArgs>(this, OnReportConfigCancelChanges);
            Messenger.Default.Register<NewProjectFilterAddedArgs>(this, OnNewProjectFilterAdded);
            Messenger.Default.Register<ProjectFilterDeleteArgs>(this, OnProjectFilterDelete);
            Messenger.Default.Register<ReportConfigSaveArgs>(this, OnReportConfigSave);
        }

        public int ReportId
        {
            get { return reportId; }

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

        public ObservableCollection<ProjectFilterEntryViewModel> ProjectFilters
        {
            get { return projectFilters; }
            set
            {
                projectFilters = value;
                RaisePropertyChanged("ProjectFilters");
            }
        }

        public ProjectFilterEntryViewModel SelectedProjectFilter
        {
            get { return selectedProjectFilter; }

            set
            {
                if (selectedProjectFilter == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedProjectFilterPropertyName);
                selectedProjectFilter = value;
                RaisePropertyChanged(SelectedProjectFilterPropertyName);
            }
        }

        /// <summary>
        /// Has no backing field, so TriggerChange raises its notification by name whenever the
        /// dirty list changes.
        /// </summary>
        public bool IsDirty
        {
            get { return dirtyProjectFilters.Any(); }
        }

        /// <summary>
        /// Tri-state value for a select-all checkbox. It is true when every entry is selected, and
        /// false when none is or the list is empty. It is null when the states are mixed, so three
        /// entries with two selected yield null.
        /// </summary>
        public bool? IsAllSelected
        {
            get
            {
                if (ProjectFilters.Any())
                {
                    if (ProjectFilters.All(sg => sg.Selected))
                    {
                        return true;
                    }

                    if (ProjectFilters.All(sg => !sg.Selected))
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

                // An indeterminate value counts as false, so setting null deselects every entry.
                if (value == null)
                {
                    value = false;
                }

                // Only entries whose state differs are touched. With value true and entries
                // selected, unselected, selected, only the second entry gets SetSelected(true).
                foreach (var pf in ProjectFilters.Where(pf => pf.Selected != value))
                {
                    pf.SetSelected(value == true);
                }

                RaisePropertyChanged(IsAllSelectedPropertyName);
            }
        }


        /// <summary>
        /// Each command is created on first read, and the same instance is returned afterwards.
        /// </summary>
        public RelayCommand SaveCommand
        {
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

        private void OnSaveCommand()
        {
            // With no pending changes, nothing happens and no dialog opens.
            if (IsDirty)
            {
                // The progress dialog opens before the work starts. The continuation closes it on
                // the UI thread whether Save succeeded or threw, and logs the error if it threw.
                RaiseWorkStartedEvent();

                ProgressDialogVm.Title = string.Format(RcLocalization.ProgressDialog_Title_SaveReport, reportName);
                ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_SaveProjectFilters;

                // FromCurrentSynchronizationContext captures the calling thread's context, so this
                // must be called on the UI thread. On a thread without a synchronization context
                // it throws before Save is scheduled.
                Task.Factory.StartNew(Save).ContinueWith(
                    t =>
                    {
                        SiAuto.Main.LogMessage("Closing Project Filters Progressbar...");
                        RaiseWorkEndedEvent();
                        if (t.IsFaulted)
                        {
                            SiAuto.Main.LogException(t.Exception);
                        }
                    },
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private void Save()
        {
            SiAuto.Main.EnterMethod(this, "Save");
            // Rechecked on the worker thread. An empty list skips both the repository and
            // ClearChanges.
            if (IsDirty)
            {
                lock (dirtyProjectFilters)
                {
                // A true Selected means the filter was turned on, so it is assigned to the report;
                // false deassigns it. Calls go to the repository one at a time in list order.
                foreach (var pf in dirtyProjectFilters)
                {
                    if (pf.Selected)
                    {
                        reportConfigRepository.AssignProjectFilter(ReportId, pf.ProjectFilterId);
                    }
                    else
                    {
                        reportConfigRepository.DeassignProjectFilter(ReportId, pf.ProjectFilterId);
                    }
                }

                // Reached only when every repository call returned. If one throws, the dirty list
                // is kept, and the next save repeats every entry, including entries already
                // written.
                ClearChanges();
                }
            }

            SiAuto.Main.LeaveMethod(this, "Save");
        }

        /// <summary>
        /// Dropping the toggles and reloading from the repository puts the entries' Selected values
        /// back to the stored state. Does nothing when clean.
        /// </summary>
        private void OnCancelCommand()
        {
            if (IsDirty)
            {
                ClearChanges();
                LoadData();
            }
        }

        private void OnAddCommand()
        {
            // Only asks another component to create a filter. The new entry arrives later through
            // NewProjectFilterAddedArgs.
            Messenger.Default.Send(new NewProjectFilterAddArgs());
        }

        private void OnProjectFilterDelete(ProjectFilterDeleteArgs projectFilterDeleteArgs)
        {
            SiAuto.Main.EnterMethod(this, "OnProjectFilterDelete");
            // An unknown Id leaves projectFilter null. Both removals then find nothing, the
            // repository delete still runs, and only IsAllSelected is refreshed.
            var projectFilter = ProjectFilters.FirstOrDefault(pf => pf.ProjectFilterId == projectFilterDeleteArgs.Id);
            ProjectFilters.Remove(projectFilter);
            // The delete goes to the repository at once, not through Save, so Cancel does not
            // bring the filter back.
            reportConfigRepository.DeleteProjectFilter(projectFilterDeleteArgs.Id);
            lock (dirtyProjectFilters)
            {
                // If the entry had a pending toggle, the dirty count has changed and is broadcast.
                // Otherwise only the select-all state can have changed.
                if (dirtyProjectFilters.Remove(projectFilter))
                {
                    TriggerChange();
                }
                else
                {
                    RaisePropertyChanged(IsAllSelectedPropertyName);
                }
            }
            SiAuto.Main.LeaveMethod(this, "OnProjectFilterDelete");
        }

        private void OnNewProjectFilterAdded(NewProjectFilterAddedArgs newProjectFilterAddedArgs)
        {
            SiAuto.Main.EnterMethod(this, "OnNewProjectFilterAdded");
            // The entry is built from the stored record, not from the message. It is not put in
            // the dirty list, so adding it leaves IsDirty unchanged.
            var newPf = reportConfigRepository.GetProjectFilterById(newProjectFilterAddedArgs.Id);
            if (newPf != null)
            {
                ProjectFilters.Add(new ProjectFilterEntryViewModel
                {
                    ProjectFilterId = newPf.ProjectFilter_ID,
                    Code = newPf.Code,
                    Selected = newPf.Selected
                });
                RaisePropertyChanged(IsAllSelectedPropertyName);
            }

            SiAuto.Main.LeaveMethod(this, "OnNewProjectFilterAdded");
        }

        private void OnReportConfigCancelChanges(ReportConfigCancelChangesArgs reportConfigCancelChangesArgs)
        {
            if (ReportId == reportConfigCancelChangesArgs.Id)
            {
                OnCancelCommand();
            }
        }

        private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
        {
            // Forgets pending toggles without reloading. Entries keep the Selected values the user
            // set while IsDirty becomes false.
            ClearChanges();
        }

        private void OnProjectFilterSelectedChanged(ProjectFilterSelectedChangedArgs projectFilterSelectedChangedArgs)
        {
            var projectFilter =
                ProjectFilters.FirstOrDefault(pf => pf.ProjectFilterId == projectFilterSelectedChangedArgs.Id);
            if (projectFilter != null)
            {
                lock (dirtyProjectFilters)
                {
                    // The list works as a toggle. A second change to the same entry means it is
                    // back at its loaded value, so it leaves the list; an entry toggled twice ends
                    // up absent.
                    if (!dirtyProjectFilters.Remove(projectFilter))
                    {
                        dirtyProjectFilters.Add(projectFilter);
                    }
                }
                // Runs in both cases, because the count rose or fell either way.
                TriggerChange();
            }
        }

        private void OnReportConfigSave(ReportConfigSaveArgs reportConfigSaveArgs)
        {
            if (ReportId == reportConfigSaveArgs.Id)
            {
                OnSaveCommand();
            }
        }

        private void OnProjectFiltersSave(ProjectFiltersSaveArgs projectFiltersSaveArgs)
        {
            if (ReportId == projectFiltersSaveArgs.Id)
            {
                OnSaveCommand();
            }
        }

        private void OnReportConfigIdChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
        {
            // Set before loading so that LoadData captures the new id. A load still running for
            // the previous report then fails the id check when it completes.
            ReportId = selectedReportConfigChangedArgs.Id;
            reportName = selectedReportConfigChangedArgs.Name;
            // An Id of zero or less means no report: the list and the dirty entries are cleared
            // and nothing is loaded.
            if (selectedReportConfigChangedArgs.Id > 0)
            {
                LoadData();
            }
            else
            {
                ProjectFilters.Clear();
                ClearChanges();
            }
        }

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(this, "LoadData");

            var backgroundWorker = new BackgroundWorker();
            // The fetch runs off the UI thread. RunWorkerCompleted runs on the thread that called
            // RunWorkerAsync, which is the UI thread when LoadData starts there. If the fetch
            // throws, reading args.Result rethrows inside the completed handler.
            // ReportId is read when LoadData is called, and results for a report that is no longer
            // selected are discarded.
            var loadReportId = ReportId;
            backgroundWorker.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.GetAllProjectFilters(loadReportId);
            };

            backgroundWorker.RunWorkerCompleted += (sender, args) =>
            {
                if (loadReportId != ReportId)
                {
                    return;
                }
                // The list is replaced, not merged, with new entry instances built from the stored
                // records.
                ProjectFilters.Clear();
                foreach (var pf in (List<ModelsAndContracts.ModelsDto.ProjectFilterDto>) args.Result)
                {
                    ProjectFilters.Add(new ProjectFilterEntryViewModel
                    {
                        ProjectFilterId = pf.ProjectFilter_ID,
                        Code = pf.Code,
                        Selected = pf.Selected
                    });
                }
                // Raised once after the list is filled, so the select-all checkbox shows the
                // loaded states.
                RaisePropertyChanged(IsAllSelectedPropertyName);
            };

            backgroundWorker.RunWorkerAsync();
            SiAuto.Main.LeaveMethod(this, "LoadData");
        }

        private void ClearChanges()
        {
            // Locked because Save calls this from its worker thread while the UI-thread handlers
            // also change the list.
            lock (dirtyProjectFilters)
            {
                dirtyProjectFilters.Clear();
            }
            TriggerChange();
        }

        /// <summary>
        /// Called after every change to the dirty list, and also when an already empty list is
        /// cleared. In that case a message with the same count is sent again.
        /// </summary>
        private void TriggerChange()
        {
            RaisePropertyChanged("IsDirty");
            RaisePropertyChanged(IsAllSelectedPropertyName);

            Messenger.Default.Send(new ProjectFiltersDirtyChangedArgs
            {
                ReportId = ReportId,
                NumOfDirtyProjectFilters = dirtyProjectFilters.Count
            });
        }
    }
}

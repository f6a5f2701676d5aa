/*
 * Keeps the list of project filters for the currently selected report config, driven mostly by
 * messenger messages. A selection-change message sets ReportId, then either empties the list (id
 * <= 0) or reloads it from the repository on a BackgroundWorker. Save and cancel requests, from
 * the commands or from messages carrying the same report id, write out or discard the entries held
 * in dirtyProjectFilters. Saving runs on a thread-pool Task behind a progress dialog, and its
 * continuation returns to the captured synchronization context to log, close the dialog and report
 * any error. Clearing pending state goes through ClearChanges, which re-announces IsDirty and
 * IsAllSelected and broadcasts the dirty count.
 */
using GalaSoft.MvvmLight.Command;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.Models;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using ReportingConfig.UI.Views.UserControls;
using ReportingConfig.UI.Views.UserControls.TaskScheduler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WpfComponentsvaldaNo.ProgressDialog;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.ObjectModel;
using ReportingConfig.ModelsAndContracts.Properties;
namespace ReportingConfig.UI.ViewModels.UserControls
{
    public partial class ProjectFilterListViewModel : ViewModelBasevaldaNo
    {
        #region fields    
        #region Services
        /// <summary>
        /// Used for reads (GetAllProjectFilters, GetProjectFilterById) and writes
        /// (assign/deassign); LoadData and Save call it from background threads,
        /// OnNewProjectFilterAdded from the thread delivering the message.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;
        #endregion
        /// <summary>
        /// Entries with unsaved selection changes; Save issues one assign or deassign per entry
        /// according to its Selected flag, and the Count is what TriggerChange broadcasts.
        /// </summary>
        private readonly List<ProjectFilterEntryViewModel> dirtyProjectFilters = new List<ProjectFilterEntryViewModel>();
        /// <summary>
        /// Only used to build the save progress dialog title.
        /// </summary>
        private string reportName;
        #endregion

        public const string IsAllSelectedPropertyName = "IsAllSelected";

        #region Constructors
        /// <summary>
        /// Each handler is registered on the default messenger for this instance, so other view
        /// models drive loading, saving, cancelling and adding purely by sending messages.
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
        }
        #endregion

        public const string ReportIdPropertyName = "ReportId";
        /// <summary>
        /// Compared against the id in incoming save/cancel messages and against the id captured by
        /// a pending LoadData.
        /// </summary>
        private int reportId;
        public int ReportId
        {
            get
            {
                return reportId;
            }
            set
            {
                // Reassigning the same id raises no change notifications.
                if (reportId == value)
                {
                    return;
                }

                RaisePropertyChanging(ReportIdPropertyName);
                reportId = value;                
                RaisePropertyChanged(ReportIdPropertyName);
            }
        }

        private ObservableCollection<ProjectFilterEntryViewModel> projectFilters = new ObservableCollection<ProjectFilterEntryViewModel>();
        public ObservableCollection<ProjectFilterEntryViewModel> ProjectFilters
        {
            get
            {
                return projectFilters;
            }
            // Unlike the other setters, this one has no equality guard and always raises the
            // notification.
            set
            {
                projectFilters = value;
                RaisePropertyChanged("ProjectFilters");
            }
        }


        public const string SelectedProjectFilterPropertyName = "SelectedProjectFilter";
        private ProjectFilterEntryViewModel selectedProjectFilter;
        public ProjectFilterEntryViewModel SelectedProjectFilter
        {
            get
            {
                return selectedProjectFilter;
            }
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

        private RelayCommand saveCommand;
        public RelayCommand SaveCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand));
            }
        }

        private RelayCommand cancelCommand;
        public RelayCommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommand));
            }
        }

        private RelayCommand addCommand;
        public RelayCommand AddCommand
        {
            get
            {
                return addCommand ?? (addCommand = new RelayCommand(OnAddCommand));
            }
        }       

        #region private methods & Event Handlers
        /// <summary>
        /// Does nothing unless IsDirty; otherwise it opens the progress dialog, fills in its title
        /// and message, and hands the repository writes to Save on a thread-pool task.
        /// </summary>
        private void OnSaveCommand()
        {
            //save changes in database
            if (IsDirty)
            {
                RaiseWorkStartedEvent();
                ProgressDialogVm.Title = string.Format(RcLocalization.ProgressDialog_Title_SaveReport, reportName);
                ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_SaveProjectFilters;
                Task task = Task.Factory.StartNew(Save);
                // The continuation runs on the synchronization context captured here, so the
                // work-ended event and the message box run on the thread that issued the save; the
                // box only appears after the dialog has been told to close.
                task.ContinueWith(_ =>
                {
                    if (_.IsFaulted)
                    {
                        SiAuto.Main.LogException(_.Exception);
                    }
                    SiAuto.Main.LogMessage("Closing Project Filters Progressbar...");
                    RaiseWorkEndedEvent();
                    if (_.IsFaulted)
                    {
                        // GetBaseException unwraps the task's AggregateException to the innermost
                        // exception, whose message is shown.
                        MessageBox.Show(_.Exception.GetBaseException().Message);
                    }
                },
                       TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Performs save operation in task
        /// </summary>
        private void Save()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "Save");
            if (IsDirty)
            {
                // If one repository call throws, the remaining entries are not written,
                // ClearChanges is skipped so the pending list survives, and the task faults into
                // the error path above.
                foreach (var projectFilter in dirtyProjectFilters)
                {
                    if (projectFilter.Selected)
                    {
                        reportConfigRepository.AssignProjectFilter(ReportId, projectFilter.ProjectFilterId);
                    }
                    else
                    {
                        reportConfigRepository.DeassignProjectFilter(ReportId, projectFilter.ProjectFilterId);
                    }
                }

                // Runs on the task thread, so the notifications and message raised by
                // TriggerChange originate there.
                ClearChanges();
            }
            SiAuto.Main.LeaveMethod(Level.Debug, this, "Save");
        }

        /// <summary>
        /// Discards pending changes and reloads the list from the repository; a clean list is left
        /// untouched.
        /// </summary>
        private void OnCancelCommand()
        {
            if (IsDirty)
            {
                ClearChanges();
                LoadData();  //Reload original data from db
            }
        }

        private void OnAddCommand()
        {
            // Only requests the add; the list grows later, when a NewProjectFilterAddedArgs
            // arrives with the new filter's id.
            Messenger.Default.Send<NewProjectFilterAddArgs>(new NewProjectFilterAddArgs());
        }

        private void OnNewProjectFilterAdded(NewProjectFilterAddedArgs newProjectFilterAddedArgs)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnNewProjectFilterAdded");
            // Synchronous repository call; a null result means nothing is added.
            ProjectFilterDto projectFilterDto = reportConfigRepository.GetProjectFilterById(newProjectFilterAddedArgs.Id);
            if(projectFilterDto != null)
            {
                ProjectFilters.Add(new ProjectFilterEntryViewModel()
                {
                    ProjectFilterId = projectFilterDto.ProjectFilter_ID,
                    Code = projectFilterDto.Code,
                    Selected = projectFilterDto.Selected
                });

                // Raised so bindings re-read IsAllSelected with the new entry included.
                RaisePropertyChanged(IsAllSelectedPropertyName);
            }
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnNewProjectFilterAdded");
        }

        private void OnReportConfigCancelChanges(ReportConfigCancelChangesArgs reportConfigCancelChangesArgs)
        {
            // Cancel messages for another report are ignored.
            if (ReportId == reportConfigCancelChangesArgs.Id)
            {
                OnCancelCommand();
            }
        }
        
        /// <summary>
        /// Unlike cancel, this drops pending changes without reloading, so the list keeps showing
        /// the edited selections.
        /// </summary>
        private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
        {
            ClearChanges();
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
            // Id and name are taken even when the id is <= 0, so later save/cancel messages are
            // matched against that value.
            ReportId = selectedReportConfigChangedArgs.Id;
            reportName = selectedReportConfigChangedArgs.Name;
            // Example: Id 0 clears the list and pending changes without touching the repository;
            // Id 5 calls LoadData, which fetches filters for report 5.
            if (selectedReportConfigChangedArgs.Id <= 0) //new report selected and unsaved
            {
                //all data unloaded...
                ProjectFilters.Clear();
                ClearChanges();
            }
            else
            {
                LoadData();
            }            
        }

        /// <summary>
        /// Returns before the data arrives: DoWork fetches on a pool thread, and
        /// RunWorkerCompleted, raised on the starting thread's context, rebuilds the list and
        /// raises IsAllSelected.
        /// </summary>
        private void LoadData()
        {          
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");

            BackgroundWorker worker = new BackgroundWorker();

            // ReportId is read when LoadData is called.
            int loadReportId = ReportId;

            // define the event handler
            worker.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.GetAllProjectFilters(loadReportId);
            };

            worker.RunWorkerCompleted += (sender, args) =>
            {
                // A load for a report that is no longer current is discarded.
                if (loadReportId != ReportId)
                {
                    return;
                }
                // The list is rebuilt from scratch each time, so entries added via
                // OnNewProjectFilterAdded are replaced by the repository's current set.
                ProjectFilters.Clear();
                var projectFilters = (List<ProjectFilterDto>)args.Result;

                foreach (var projectFilter in projectFilters)
                {
                    ProjectFilters.Add(new ProjectFilterEntryViewModel()
                    {
                        ProjectFilterId = projectFilter.ProjectFilter_ID,
                        Code = projectFilter.Code,
                        Selected = projectFilter.Selected
                    });
                }
                RaisePropertyChanged(IsAllSelectedPropertyName);
            };

            // start the async operation
            worker.RunWorkerAsync();   
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }

        /// <summary>
        /// Called after a save, cancel, ignore, or switch to an unsaved report; leaves the list
        /// contents as they are.
        /// </summary>
        private void ClearChanges()
        {
            dirtyProjectFilters.Clear();
            TriggerChange();
        }

        private void TriggerChange()
        {
            RaisePropertyChanged("IsDirty");
            RaisePropertyChanged(IsAllSelectedPropertyName);
            // After ClearChanges the count sent is 0, announcing that this report has no pending
            // filter changes.
            Messenger.Default.Send<ProjectFiltersDirtyChangedArgs>(new ProjectFiltersDirtyChangedArgs() { ReportId = ReportId, NumOfDirtyProjectFilters = dirtyProjectFilters.Count });
        }        
        #endregion
    }
}

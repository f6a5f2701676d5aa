/*
 * Keeps the caller filter list for one report in step with the repository and with other view
 * models through the default messenger. Selecting a report sets ReportId and then either loads
 * that report's filters on a background worker or empties the list when the id is zero or less.
 * Save and cancel run from the bound commands or from messages that carry the same report id. Save
 * writes each pending entry as an assignment or a removal on a task and then empties the pending
 * set. Each time the pending set is emptied, property changes are raised and the remaining count
 * is broadcast.
 */
using ReportingConfig.Business.Callerfilters;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public partial class CallerFilterListViewModel : ViewModelBasevaldaNo
    {
        #region PropertyNames

        /// <summary>
        /// Names passed to the change notifications; IsAllSelected is re-raised whenever the list
        /// is rebuilt, grows or the pending set changes.
        /// </summary>
        public const string ReportIdPropertyName = "ReportId";
        public const string SelectedCallerFilterPropertyName = "SelectedCallerFilter";
        public const string IsAllSelectedPropertyName = "IsAllSelected";

        #endregion PropertyNames

        #region Member

        /// <summary>
        /// Used for loading, for looking up newly added filters and for assign and deassign calls;
        /// set once in the constructor.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;
        /// <summary>
        /// Zero or less means no report is selected and the list is kept empty.
        /// </summary>
        private int reportId;
        /// <summary>
        /// Used only for the title of the save progress dialog.
        /// </summary>
        private string reportName;
        private ObservableCollection<CallerFilterEntryViewModel> callerFilter = new ObservableCollection<CallerFilterEntryViewModel>();
        private CallerFilterEntryViewModel selectedCallerFilter;

        /// <summary>
        /// Entries waiting to be written. Save sends each entry's current Selected value, so a
        /// checked entry becomes an assignment and an unchecked one a removal.
        /// </summary>
        private readonly List<CallerFilterEntryViewModel> dirtyCallerFilters = new List<CallerFilterEntryViewModel>();

        #endregion Member

        #region Ctor

        /// <summary>
        /// Save, cancel and new-filter handling are driven by messages. The save and cancel
        /// handlers compare the message id with ReportId, but ignore-changes clears pending entries
        /// regardless of id.
        /// </summary>
        public CallerFilterListViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            Messenger.Default.Register<SelectedReportConfigChangedArgs>(this, OnSelectedReportConfigChanged);
            Messenger.Default.Register<CallerFiltersSaveArgs>(this, OnCallerFiltersSave);
            Messenger.Default.Register<CallerFilterSelectedChangedArgs>(this, OnCallerFilterSelectedChanged);
            Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
            Messenger.Default.Register<NewCallerFilterAddedArgs>(this, OnNewCallerFilterAdded);
            Messenger.Default.Register<ReportConfigCancelChangesArgs>(this, OnReportConfigCancelChanges);
            Messenger.Default.Register<CallerFilterDeleteArgs>(this, OnCallerFilterDelete);
        }
        #endregion Ctor

        public int ReportId
        {
            get { return reportId; }
            set
            {
                // Re-selecting the same report raises no changing or changed notification.
                if (reportId == value) return;
                RaisePropertyChanging(ReportIdPropertyName);
                reportId = value;
                RaisePropertyChanged(ReportIdPropertyName);
            }
        }

        public ObservableCollection<CallerFilterEntryViewModel> CallerFilters
        {
            get { return callerFilter; }
            // Swaps the whole collection without an equality check; loading and adding instead
            // mutate the existing instance.
            set { callerFilter = value; this.RaisePropertyChanged("CallerFilters"); }
        }

        public CallerFilterEntryViewModel SelectedCallerFilter
        {
            get { return selectedCallerFilter; }
            set
            {
                if (selectedCallerFilter == value) return;
                RaisePropertyChanging(SelectedCallerFilterPropertyName);
                selectedCallerFilter = value;
                RaisePropertyChanged(SelectedCallerFilterPropertyName);
            }
        }

        #region Commands
        private RelayCommand saveCommand;
        public RelayCommand SaveCommand
        {
            get
            {
                // Created lazily on first read, so later bindings get the same command instance.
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

        private void OnSaveCommand()
        {
            // With nothing pending, no progress dialog is shown and no task is started.
            if (!IsDirty) return;

            RaiseWorkStartedEvent();
            ProgressDialogVm.Title = string.Format(RcLocalization.ProgressDialog_Title_SaveReport, reportName);
            ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_SaveCallerFilter;

            // Save runs on the thread pool. The continuation uses the synchronization context
            // captured here, so closing the dialog and showing a message box happen on the calling
            // thread. This needs OnSaveCommand to be called from the UI thread.
            var saveTask = Task.Factory.StartNew(Save);
            saveTask.ContinueWith(
                t =>
                {
                    SiAuto.Main.LogMessage("Closing Caller Filter Progressbar...");
                    RaiseWorkEndedEvent();
                    // If a repository call throws, ClearChanges is never reached, so every pending
                    // entry stays pending, including those already written.
                    if (t.Exception != null)
                    {
                        SiAuto.Main.LogException(t.Exception);
                        System.Windows.MessageBox.Show(t.Exception.GetBaseException().Message);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void Save()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "Save");

            if (IsDirty)
            {
                // Example: entry 7 checked calls AssignCallerFilter(ReportId, 7); entry 9
                // unchecked calls DeassignCallerFilter(ReportId, 9).
                foreach (var item in dirtyCallerFilters)
                {
                    if (item.Selected)
                    {
                        reportConfigRepository.AssignCallerFilter(ReportId, item.CallerFilterId);
                    }
                    else
                    {
                        reportConfigRepository.DeassignCallerFilter(ReportId, item.CallerFilterId);
                    }
                }

                // Runs on the worker thread, so the notifications and the dirty-count message
                // raised here come from that thread.
                ClearChanges();
            }

            SiAuto.Main.LeaveMethod(Level.Debug, this, "Save");
        }

        private void OnCancelCommand()
        {
            if (!IsDirty) return;

            // Pending entries are discarded and the list is reloaded, so the checkbox states
            // revert to what the repository holds.
            ClearChanges();
            LoadData();
        }

        private void OnAddCommand()
        {
            // Adding is handed to whoever handles this message; the created id comes back through
            // NewCallerFilterAddedArgs.
            Messenger.Default.Send(new NewCallerFilterAddArgs());
        }

        #endregion Commands

        private void OnReportConfigCancelChanges(ReportConfigCancelChangesArgs reportConfigCancelChangesArgs)
        {
            if (ReportId == reportConfigCancelChangesArgs.Id)
                OnCancelCommand();
        }

        private void OnNewCallerFilterAdded(NewCallerFilterAddedArgs newCallerFilterAddedArgs)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnNewCallerFilterAdded");

            // A null lookup leaves the list unchanged. A found filter is appended with the
            // Selected value from the repository and is not marked pending.
            var newItem = reportConfigRepository.GetCallerFilterById(newCallerFilterAddedArgs.Id);

            if (newItem != null)
            {
                CallerFilters.Add(new CallerFilterEntryViewModel
                {
                    CallerFilterId = newItem.CallerFilter_ID,
                    Number = newItem.Number,
                    Selected = newItem.Selected
                });

                RaisePropertyChanged(IsAllSelectedPropertyName);
            }

            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnNewCallerFilterAdded");
        }

        private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
        {
            // Clears pending entries without reloading, so the list keeps its current checkbox
            // states.
            ClearChanges();
        }

        private void OnCallerFiltersSave(CallerFiltersSaveArgs callerFiltersSaveArgs)
        {
            if (ReportId == callerFiltersSaveArgs.Id)
                OnSaveCommand();
        }

        private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
        {
            // ReportId is set before loading because LoadData captures it at call time.
            ReportId = selectedReportConfigChangedArgs.Id;
            reportName = selectedReportConfigChangedArgs.Name;

            // Example: id 0 clears the list and broadcasts ReportId 0 with count 0, without any
            // repository call.
            if (selectedReportConfigChangedArgs.Id <= 0)
            {
                CallerFilters.Clear();
                ClearChanges();
                return;
            }

            LoadData();
        }

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");

            var loadReportId = ReportId;
            var bgWorker = new BackgroundWorker();
            bgWorker.DoWork += (sender, args) =>
            {
                // ReportId is read when LoadData is called, not when the worker runs.
                args.Result = reportConfigRepository.GetAllCallerFilters(loadReportId);
            };

            bgWorker.RunWorkerCompleted += (sender, args) =>
            {
                // Drops stale results. If a load starts for report 5 and the user switches to 8
                // before it finishes, the result for 5 is ignored so it cannot overwrite report
                // 8's list.
                if (loadReportId != ReportId) return;
                // If GetAllCallerFilters threw, reading Result here rethrows, because
                // BackgroundWorker refuses Result when Error is set.
                var result = (List<CallerFilterDto>)args.Result;
                // Rebuilds the same collection instance in repository order.
                CallerFilters.Clear();
                foreach (var callerFilterItem in result)
                {
                    CallerFilters.Add(new CallerFilterEntryViewModel
                    {
                        CallerFilterId = callerFilterItem.CallerFilter_ID,
                        Number = callerFilterItem.Number,
                        Selected = callerFilterItem.Selected
                    });
                }

                // Raised once after the rebuild rather than once per added item.
                RaisePropertyChanged(IsAllSelectedPropertyName);
            };

            bgWorker.RunWorkerAsync();

            // Logged as soon as the worker starts, not when loading finishes.
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }

        private void ClearChanges()
        {
            dirtyCallerFilters.Clear();
            TriggerChange();
        }

        private void TriggerChange()
        {
            // IsDirty is raised here by its literal name.
            RaisePropertyChanged("IsDirty");
            RaisePropertyChanged(IsAllSelectedPropertyName);
            // Example: after a successful save for report 5, the message carries ReportId 5 and a
            // count of 0.
            Messenger.Default.Send(new CallerFiltersDirtyChangedArgs
            {
                ReportId = ReportId,
                NumOfDirtyCallerFilters = dirtyCallerFilters.Count
            });
        }
    }
}

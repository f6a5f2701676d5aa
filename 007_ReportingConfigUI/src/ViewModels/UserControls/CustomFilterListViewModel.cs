/*
 * Keeps the list of custom filters for the currently selected report and writes each filter's
 * assign/deassign state back through the report-config repository. Messenger messages drive it: a
 * report selection change stores the report id and name and starts an asynchronous load, and other
 * messages add, reload, save or discard changes. Loads run on a BackgroundWorker whose completion
 * handler refills CustomFilters, with a version counter so only the newest load is applied. Saves
 * run on a pool task over the dirty entries, then clear them and broadcast the dirty count for the
 * report.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public partial class CustomFilterListViewModel : ViewModelBasevaldaNo
    {
        #region Private Fields

        /// <summary>
        /// Bound collection that LoadData empties and refills and that OnNewCustomFilterAdded
        /// appends to; the setter replaces the whole instance and raises a change notification for
        /// it.
        /// </summary>
        private ObservableCollection<CustomFilterEntryViewModel> customFilters = new ObservableCollection<CustomFilterEntryViewModel>();

        /// <summary>
        /// Property name used for both the changing and the changed notification of
        /// SelectedCustomFilter.
        /// </summary>
        public const string SelectedCustomFilterName = "SelectedCustomFilter";

        private CustomFilterEntryViewModel selectedCustomFilter;

        /// <summary>
        /// Id of the report whose filters are shown; it is set only for ids above zero and is
        /// compared against message ids to decide whether save or cancel requests apply here.
        /// </summary>
        private int reportId;
        private string reportName;

        /// <summary>
        /// Entries whose selection must be written on save; Save walks this list, ClearChanges
        /// empties it, and its count is what TriggerChange broadcasts.
        /// </summary>
        readonly List<CustomFilterEntryViewModel> dirtyCustomFilters = new List<CustomFilterEntryViewModel>();
        /// <summary>
        /// Ids of filters whose Selected value came back null from the repository; emptied on each
        /// report selection change and filled while a load result is applied.
        /// </summary>
        private readonly List<int> customFilterOriginSelectedNull = new List<int>();


        private readonly IReportConfigRepository reportConfigRepository;

        /// <summary>
        /// Incremented by every LoadData call; each completion handler compares its own captured
        /// value against this field and drops its result if a later load has started.
        /// </summary>
        private int loadVersion;

        #endregion Private Fields

        #region Constructor

        public CustomFilterListViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            // Handlers are registered against this instance on the default messenger, so every
            // message of these types sent anywhere reaches them.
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


        }

        private void OnCustomFiltersSave(CustomFiltersSaveArgs customFiltersSaveArgs)
        {
            // Saves only when the request names the report this view model currently shows.
            if (reportId == customFiltersSaveArgs.Id) OnSaveCommand();
        }

        private void OnCustomFilterSaved(CustomFilterSavedArgs obj)
        {
            // Reloads the whole list for the current report, whichever filter the message refers
            // to.
            LoadData();
        }

        private void OnNewCustomFilterAdded(NewCustomFilterAddedArgs newCustomFilterAddedArgs)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnNewCustomFilterAdded");

            // Fetched synchronously on the thread delivering the message; when the repository
            // returns null, nothing is added.
            var cf = reportConfigRepository.GetCustomFilterById(newCustomFilterAddedArgs.Id);

            if (cf != null)
                CustomFilters.Add(new CustomFilterEntryViewModel
                {
                    ReportId = reportId,
                    CustomFilterId = cf.CustomFilter_ID,
                    Name = cf.Name,
                    Selected = cf.Selected
                });
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnNewCustomFilterAdded");
        }

        #endregion Constructor

        #region Properties

        public ObservableCollection<CustomFilterEntryViewModel> CustomFilters
        {
            get { return customFilters; }
            set
            {
                customFilters = value;
                RaisePropertyChanged("CustomFilters");
            }
        }

        public CustomFilterEntryViewModel SelectedCustomFilter
        {
            get { return selectedCustomFilter; }

            set
            {
                // Assigning the same reference returns early, so no notifications fire.
                if (selectedCustomFilter == value) return;

                RaisePropertyChanging(SelectedCustomFilterName);
                selectedCustomFilter = value;
                RaisePropertyChanged(SelectedCustomFilterName);
            }
        }

        #endregion Properties

        #region Commands

        private RelayCommand saveCommand;

        public RelayCommand SaveCommand
        {
            // Created on first access and reused afterwards.
            get { return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand)); }
        }

        private RelayCommand cancelCommand;

        public RelayCommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommand)); }
        }

        private RelayCommand addCommand;

        public RelayCommand AddCommand
        {
            get { return addCommand ?? (addCommand = new RelayCommand(OnAddCommand)); }
        }

        private void OnSaveCommand()
        {
            // With no pending changes nothing happens, so no progress work is started.
            if (IsDirty)
            {
                RaiseWorkStartedEvent();

                ProgressDialogVm.Title = $"Save Report ({reportName})";
                ProgressDialogVm.ProgressMessage = "Saving Custom Filter Fields...";

                var saveTask = Task.Factory.StartNew(Save);
                // The continuation is scheduled on the caller's synchronization context, so ending
                // the work and showing the error box happen on that thread;
                // FromCurrentSynchronizationContext throws if the caller has no current context.
                saveTask.ContinueWith(t =>
                    {
                        RaiseWorkEndedEvent();
                        if (t.IsFaulted)
                        {
                            SiAuto.Main.LogException(t.Exception);
                            // The base exception is shown so the user sees the innermost message
                            // rather than the AggregateException wrapper.
                            System.Windows.MessageBox.Show(t.Exception.GetBaseException().Message, ProgressDialogVm.Title);
                        }
                    },
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private void Save()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "Save");

            // Checked again because the task runs later on a pool thread.
            if (IsDirty)
            {
                dirtyCustomFilters.ForEach(cf => {
                    // Selected is a nullable bool: true assigns all fields of that filter to the
                    // report, false removes them, and null writes nothing for that entry.
                    if (cf.Selected == true)
                        reportConfigRepository.AssignAllCustomFilterFields(reportId, cf.CustomFilterId);
                    else if (cf.Selected == false)
                        reportConfigRepository.DeassignAllCustomFilterFields(reportId, cf.CustomFilterId);
                } );
                // Reached only after all writes succeed; if a repository call throws, the dirty
                // list stays as it was and the fault reaches the continuation.
                ClearChanges();
            }
            SiAuto.Main.LeaveMethod(Level.Debug, this, "Save");
        }

        private void OnCancelCommand()
        {
            if (IsDirty)
            {
                ClearChanges();
                // The reload restores the repository state; clearing first means the broadcast
                // reports zero dirty filters before the list is refilled.
                LoadData();
            }
        }

        private void OnAddCommand()
        {
            Messenger.Default.Send(new NewCustomFilterAddArgs());
        }



        private void OnReportConfigCancelChanges(ReportConfigCancelChangesArgs reportConfigCancelChangesArgs)
        {
            // Cancel requests for other reports are ignored.
            if (reportId == reportConfigCancelChangesArgs.Id) OnCancelCommand();
        }

        private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
        {
            // Drops pending changes for any report id without reloading, so the shown selections
            // stay as edited.
            ClearChanges();
        }

        private void OnReportConfigSave(ReportConfigSaveArgs reportConfigSaveArgs)
        {
            if (reportId == reportConfigSaveArgs.Id) OnSaveCommand();
        }

        #endregion Commands

        #region Messenger handler
        private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
        {
            // Cleared on every selection change, including the non-positive id case below.
            customFilterOriginSelectedNull.Clear();
            // An id of zero or below means no report: the list is emptied and a zero dirty count
            // is broadcast, while reportId and reportName keep their previous values.
            if (selectedReportConfigChangedArgs.Id <= 0)
            {
                CustomFilters.Clear();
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
            var worker = new BackgroundWorker();
            // Both values are captured now, so a later report switch cannot change which report
            // this worker loads or tags its entries with. Example: a load for report 5 gets
            // version 3; switching to report 7 starts version 4, and when version 3 finishes
            // afterwards its result is ignored.
            var loadReportId = reportId;
            var version = ++loadVersion;
            worker.DoWork += (sender, args) =>
            {
                // Runs on a pool thread and uses the report id captured when LoadData was
                // called.
                args.Result = reportConfigRepository.GetAllCustomFilters(loadReportId);
            };

            worker.RunWorkerCompleted += (sender, args) =>
            {
                // Only the most recent LoadData call may replace the list.
                if (version != loadVersion) return;
                CustomFilters.Clear();

                // The cast expects the repository to return a List of CustomFilterDto.
                var l = (List<ReportingConfig.ModelsAndContracts.ModelsDto.CustomFilterDto>)args.Result;

                foreach (var cf in l)
                {
                    CustomFilters.Add(new CustomFilterEntryViewModel
                    {
                        ReportId = loadReportId
                        ,
                        CustomFilterId = cf.CustomFilter_ID
                        ,
                        Name = cf.Name
                        ,
                        Selected = cf.Selected
                    });
                    if (cf.Selected == null) customFilterOriginSelectedNull.Add(cf.CustomFilter_ID);
                }
            };
            worker.RunWorkerAsync();
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }
        #endregion Messenger handler

        #region Protected Methods

        private void ClearChanges()
        {
            dirtyCustomFilters.Clear();
            TriggerChange();
        }

        /// <summary>
        /// Tells bindings to re-read IsDirty, then broadcasts the dirty count tagged with the
        /// report id, for example 0 right after ClearChanges.
        /// </summary>
        private void TriggerChange()
        {
            RaisePropertyChanged("IsDirty");

            Messenger.Default.Send(new CustomFiltersDirtyChangedArgs
            {
                ReportId = reportId
                ,
                NumOfDirtyCustomFilters = dirtyCustomFilters.Count
            });
        }

        #endregion Protected Methods
    }
}

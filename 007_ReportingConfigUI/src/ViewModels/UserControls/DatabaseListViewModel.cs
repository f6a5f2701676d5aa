/*
 * Shows the retention and anonymization periods of the databases belonging to the selected report
 * and saves edited periods through the report-config repository. A report selection message stores
 * the report id and name and loads the list on a BackgroundWorker. Save, cancel and ignore
 * messages act on the pending dirty entries. Saving runs on a pool task that writes each dirty
 * entry and then clears the dirty list, after which the work-ended event is raised on the caller's
 * context. Each clear broadcasts the dirty count for the report so other parts can track unsaved
 * changes.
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
using ReportingConfig.ModelsAndContracts.Properties;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public partial class DatabaseListViewModel : ViewModelBasevaldaNo
    {
        #region Private Fields

        /// <summary>
        /// Property name used for both change notifications of SelectedDatabase.
        /// </summary>
        public const string SelectedDatabasePropertyName = "SelectedDatabase";

        private ObservableCollection<DatabaseEntryViewModel> databases = new ObservableCollection<DatabaseEntryViewModel>();
        private DatabaseEntryViewModel selectedDatabase;

        /// <summary>
        /// Current report id; it stays unchanged when a selection message carries an id of zero or
        /// below.
        /// </summary>
        private int reportId;
        private string reportName;
        /// <summary>
        /// Entries whose periods must be written on save; emptied by ClearChanges, and its count is
        /// the number broadcast by TriggerChange.
        /// </summary>
        readonly List<DatabaseEntryViewModel> dirtyDatabases = new List<DatabaseEntryViewModel>();

        private readonly IReportConfigRepository reportConfigRepository;

        #endregion Private Fields

        #region Constructor

        public DatabaseListViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            Messenger.Default.Register<SelectedReportConfigChangedArgs>(this, OnSelectedReportConfigChanged);
            Messenger.Default.Register<DatabaseRetentionPeriodSetArgs>(this, OnDatabaseRetentionPeriodChanged);

            // Database save requests apply only when their id matches reportId.
            Messenger.Default.Register<DatabasesSaveArgs>(this, OnDatabasesSave);

            Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
            Messenger.Default.Register<ReportConfigCancelChangesArgs>(this, OnReportConfigCancelChanges);

        }

        #endregion Constructor

        #region Properties

        public ObservableCollection<DatabaseEntryViewModel> Databases
        {
            get { return databases; }
            set
            {
                databases = value;
                RaisePropertyChanged("Databases");
            }
        }

        public DatabaseEntryViewModel SelectedDatabase
        {
            get { return selectedDatabase; }

            set
            {
                // Assigning the same reference raises no notifications.
                if (selectedDatabase == value) return;

                RaisePropertyChanging(SelectedDatabasePropertyName);
                selectedDatabase = value;
                RaisePropertyChanged(SelectedDatabasePropertyName);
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

        private void OnSaveCommand()
        {
            if (IsDirty)
            {
                RaiseWorkStartedEvent();

                // Title and message come from localized resources, and the title format receives
                // the report name.
                ProgressDialogVm.Title = string.Format(RcLocalization.ProgressDialog_Title_SaveReport, reportName);
                ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_SaveDatabases;

                var saveTask = Task.Factory.StartNew(Save);
                // Runs on the synchronization context that was current when the save started, and
                // only logs and ends the work, whatever the task's outcome.
                saveTask.ContinueWith((t) =>
                {
                    SiAuto.Main.LogMessage("Closing Velvodex Group Progressbar...");
                    RaiseWorkEndedEvent();
                },
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private void Save()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "Save");

            // Checked again on the pool thread because the task may start after the state has
            // changed.
            if (IsDirty)
            {
                // Each dirty entry is written by its retention-period id with both its retention
                // and anonymization values.
                dirtyDatabases.ForEach(db => reportConfigRepository.SetDatabaseRetentionPeriod(db.DataProtectionRetentionPeriod_ID, db.RetentionPeriod, db.AnonymizationPeriod));
                ClearChanges();
            }
            SiAuto.Main.LeaveMethod(Level.Debug, this, "Save");
        }

        private void OnCancelCommand()
        {
            if (IsDirty)
            {
                ClearChanges();
                // Reloads from the repository so edited periods revert; the dirty count is
                // broadcast as zero first.
                LoadData();
            }
        }

        private void OnReportConfigCancelChanges(ReportConfigCancelChangesArgs reportConfigCancelChangesArgs)
        {
            if (reportId == reportConfigCancelChangesArgs.Id) OnCancelCommand();
        }

        private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
        {
            // Drops pending changes whatever report id the message carries, without reloading.
            ClearChanges();
        }

        private void OnReportConfigSave(ReportConfigSaveArgs reportConfigSaveArgs)
        {
            if (reportId == reportConfigSaveArgs.Id) OnSaveCommand();
        }

        private void OnDatabasesSave(DatabasesSaveArgs DatabasesSaveArgs)
        {
            if (reportId == DatabasesSaveArgs.Id) OnSaveCommand();
        }

        #endregion Commands

        #region Messenger handler

        private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
        {
            // A non-positive id means no report: the list is emptied and a zero count is broadcast
            // without loading.
            if (selectedReportConfigChangedArgs.Id <= 0)
            {
                Databases.Clear();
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
            worker.DoWork += (sender, args) =>
            {
                // Reads the reportId field when the worker runs on a pool thread, not when
                // LoadData was called.
                args.Result = reportConfigRepository.GetAllDatabases(reportId);
            };

            worker.RunWorkerCompleted += (sender, args) =>
            {
                // Runs on the context that started the worker and replaces the whole list with the
                // result it received, whichever load produced it.
                Databases.Clear();

                // The cast expects the repository to return a List of DatabaseDto.
                var l = ( List < ReportingConfig.ModelsAndContracts.ModelsDto.DatabaseDto>)args.Result;

                foreach (var db in l)
                {
                    Databases.Add(new DatabaseEntryViewModel
                    {
                        DataProtectionRetentionPeriod_ID = db.DataProtectionRetentionPeriod_ID
                        ,
                        DatabaseName = db.DatabaseName
                        ,
                        RetentionPeriod = db.RetentionPeriod
                        ,
                        AnonymizationPeriod = db.AnonymizationPeriod
                    });
                }
            };
            worker.RunWorkerAsync();
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }

        #endregion Messenger handler

        #region Protected Methods

        private void ClearChanges()
        {
            dirtyDatabases.Clear();
            TriggerChange();
        }

        private void TriggerChange()
        {
            // Bindings re-read IsDirty, then the dirty count goes out tagged with reportId, for
            // example 0 right after ClearChanges.
            RaisePropertyChanged("IsDirty");

            Messenger.Default.Send(new DatabasesDirtyChangedArgs
            {
                ReportId = reportId
                ,
                NumOfDirtyDatabases = dirtyDatabases.Count
            });
        }

        #endregion Protected Methods
    }
}

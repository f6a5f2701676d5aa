/*
 * Keeps the databases of the selected report configuration with their retention periods, marks
 * those whose period was set, and writes those periods back through the repository. Messenger
 * messages drive it. Selecting a report loads the list on a BackgroundWorker, and a
 * retention-period message marks the matching entry. Save, cancel and ignore messages persist the
 * changes, reload the list or drop the marks. Every change to the marks goes through
 * TriggerChange, which raises IsDirty and broadcasts the dirty count. Saving runs on a Task
 * between the progress dialog's start and end.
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
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using WpfComponentsvaldaNo.ProgressDialog;
using Gurock.SmartInspect;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public class DatabaseListViewModel : ViewModelBasevaldaNo
    {
        public const string SelectedDatabasePropertyName = "SelectedDatabase";
        
        private readonly IReportConfigRepository reportConfigRepository;
        
        private ObservableCollection<DatabaseEntryViewModel> databases =
        new ObservableCollection<DatabaseEntryViewModel>();

        /// <summary>
        /// Entries whose retention period was set since the last load or save. Marks are only ever
        /// added one at a time and removed all at once, so setting a period back to its old value
        /// still leaves the entry dirty. Changes are made under a lock, because Save walks the list
        /// on a worker task.
        /// </summary>
        private readonly List<DatabaseEntryViewModel> dirtyDatabases = new List<DatabaseEntryViewModel>();
        private DatabaseEntryViewModel selectedDatabase;
        private RelayCommand saveCommand, cancelCommand;
        private int reportId;
        private string reportName;

        /// <summary>
        /// The save, cancel and databases-save handlers compare the message Id with reportId; the
        /// ignore handler does not.
        /// </summary>
        public DatabaseListViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
            Messenger.Default.Register<SelectedReportConfigChangedArgs>(this, OnSelectedReportConfigChanged);
            Messenger.Default.Register<DatabaseRetentionPeriodSetArgs>(this, OnDatabaseRetentionPeriodChanged);
            Messenger.Default.Register<DatabasesSaveArgs>(this, OnDatabasesSave);
            Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
            Messenger.Default.Register<ReportConfigCancelChangesArgs>(this, OnReportConfigCancelChanges);
            Messenger.Default.Register<ReportConfigSaveArgs>(this, OnReportConfigSave);
        }

#region Properties

        public ObservableCollection<DatabaseEntryViewModel> Databases
        {
            get
            {
                return databases;
            }
            set
            {
                databases = value;
                RaisePropertyChanged("Databases");
            }
        }

        public DatabaseEntryViewModel SelectedDatabase
        {
            get
            {
                return selectedDatabase;
            }
            set
            {
                if (selectedDatabase == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedDatabasePropertyName);
                selectedDatabase = value;
                RaisePropertyChanged(SelectedDatabasePropertyName);
            }
        }

        public bool IsDirty
        {
            get { return dirtyDatabases.Any(); }
        }

        public RelayCommand SaveCommand
        {
            get { return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand)); }
        }

        public RelayCommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommand)); }
        }

#endregion Properties

#region Save, Cancel

        /// <summary>
        /// Does nothing when clean. Otherwise the dialog title and message come from localized
        /// resources, with the report name in the title, and Save runs on a thread-pool task. The
        /// continuation runs on the caller's synchronization context. On failure it logs the whole
        /// exception, and it always ends the work, so the dialog closes.
        /// </summary>
        private void OnSaveCommand()
        {
            if (IsDirty)
            {
                RaiseWorkStartedEvent();
                ProgressDialogVm.Title = string.Format(RcLocalization.ProgressDialog_Title_SaveReport, reportName);
                ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_SaveDatabases;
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
        /// Writes each dirty entry's current RetentionPeriod under its
        /// DataProtectionRetentionPeriod_ID, then clears the marks inside the same reentrant lock.
        /// If a write throws, the clear is skipped and the marks stay.
        /// </summary>
        private void Save()
        {
            SiAuto.Main.EnterMethod(this, "Save");
            if (IsDirty)
            {
                lock (dirtyDatabases)
                {
                foreach (var database in dirtyDatabases)
                {
                    reportConfigRepository.SetDatabaseRetentionPeriod(database.DataProtectionRetentionPeriod_ID, database.RetentionPeriod);
                }
                ClearChanges();
                }
            }
            SiAuto.Main.LeaveMethod(this, "Save");
        }

        /// <summary>
        /// Only when something is dirty: the marks are dropped, then the list is reloaded so it
        /// shows the stored periods.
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
        /// Drops the marks without reloading, whichever report the message names.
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

        private void OnDatabasesSave(DatabasesSaveArgs DatabasesSaveArgs)
        {
            if (reportId == DatabasesSaveArgs.Id)
            {
                OnSaveCommand();
            }
        }

#endregion Save, Cancel

#region Event Handling

        /// <summary>
        /// Marks the entry whose retention-period id matches. An unknown id or an entry already
        /// marked changes nothing, so TriggerChange fires once per entry. The new period is read
        /// from the entry at save time, not from this message.
        /// </summary>
        private void OnDatabaseRetentionPeriodChanged(DatabaseRetentionPeriodSetArgs DatabaseSelectedChangedArgs)
        {
            var dirtyItem = Databases.FirstOrDefault(db => db.DataProtectionRetentionPeriod_ID == DatabaseSelectedChangedArgs.Id);
            lock (dirtyDatabases)
            {
                if (dirtyItem != null && !dirtyDatabases.Contains(dirtyItem))
                {
                    dirtyDatabases.Add(dirtyItem);
                    TriggerChange();
                }
            }
        }

        /// <summary>
        /// An Id of zero or less clears the list and the marks, and reportId keeps its old value.
        /// Otherwise the id and name are stored before LoadData reads them.
        /// </summary>
        private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
        {
            if (selectedReportConfigChangedArgs.Id <= 0)
            {
                Databases.Clear();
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
        /// Loads on a BackgroundWorker. The completion handler drops the result when reportId
        /// changed after the load started; otherwise it rebuilds the list on the calling context.
        /// </summary>
        private void LoadData()
        {
            SiAuto.Main.EnterMethod(this, "LoadData");
            var loadReportId = reportId;
            var bw = new BackgroundWorker();

            bw.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.GetAllDatabases(loadReportId);
            };

            bw.RunWorkerCompleted += (sender, args) =>
            {
                if (loadReportId != reportId)
                {
                    return;
                }
                Databases.Clear();
                foreach (var database in (List<DatabaseDto>)args.Result)
                {
                    Databases.Add(new DatabaseEntryViewModel
                    {
                        DataProtectionRetentionPeriod_ID = database.DataProtectionRetentionPeriod_ID,
                        DatabaseName = database.DatabaseName,
                        RetentionPeriod = database.RetentionPeriod
                    });
                }
            };
            bw.RunWorkerAsync();
            SiAuto.Main.LeaveMethod(this, "LoadData");
        }

        private void ClearChanges()
        {
            lock (dirtyDatabases)
            {
                dirtyDatabases.Clear();
            }
            TriggerChange();
        }

        /// <summary>
        /// Raises IsDirty and broadcasts the dirty count tagged with reportId for listeners outside
        /// this view model.
        /// </summary>
        private void TriggerChange()
        {
            RaisePropertyChanged("IsDirty");
            var dirtyArgs = new DatabasesDirtyChangedArgs { ReportId = reportId, NumOfDirtyDatabases = dirtyDatabases.Count };
            Messenger.Default.Send(dirtyArgs);
        }
#endregion Event Handling
    }
}

/*
 * Holds the queues of the selected report config and saves pending selection changes, following
 * the same pattern as the project filter list. Selection messages with id > 0 store the report id
 * and load queues on a BackgroundWorker; save runs on a Task behind a progress dialog, and cancel
 * or ignore drop the pending entries in dirtyQueues. Queue selection is nullable here, so Save
 * acts only on true or false, and queues whose loaded selection had no value are recorded in
 * queueOriginSelectedNull. ClearChanges raises IsDirty and broadcasts the dirty count.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.Models;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using WpfComponentsvaldaNo.ProgressDialog;
using System.Collections.ObjectModel;
using ReportingConfig.ModelsAndContracts.Properties;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public partial class QueueListViewModel : ViewModelBasevaldaNo
    {
        #region fields    
        #region Services
        private readonly IReportConfigRepository reportConfigRepository;
        #endregion
        /// <summary>
        /// Only updated when a selection message carries an id &gt; 0; messages for id &lt;= 0
        /// leave the previous value in place.
        /// </summary>
        private int reportId;
        private string reportName;
        /// <summary>
        /// Queues with unsaved selection changes; Save maps each one to an assign-all or
        /// deassign-all call for its queue numbers.
        /// </summary>
        private readonly List<QueueEntryViewModel> dirtyQueues = new List<QueueEntryViewModel>();
        /// <summary>
        /// Queue_IDs whose loaded Selected was null; emptied on every selection message and
        /// appended to by each completed load.
        /// </summary>
        private readonly List<int> queueOriginSelectedNull = new List<int>();        
        #endregion

        /// <summary>
        /// Handlers registered on the default messenger for this instance drive loading, saving and
        /// cancelling.
        /// </summary>
        public QueueListViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;            
            Messenger.Default.Register<SelectedReportConfigChangedArgs>(this, OnSelectedReportConfigChanged);
            Messenger.Default.Register<QueueSelectedChangedArgs>(this, OnQueueSelectedChanged);
            Messenger.Default.Register<QueueNumbersDirtyChangedArgs>(this, OnQueueNumbersDirtyChanged);            
            Messenger.Default.Register<QueueNumbersSaveArgs>(this, OnQueueNumbersSave);
            Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
            Messenger.Default.Register<ReportConfigCancelChangesArgs>(this, OnReportConfigCancelChanges);
        }      

        private ObservableCollection<QueueEntryViewModel> queues = new ObservableCollection<QueueEntryViewModel>();
        /// <summary>
        /// The setter has no equality guard and always raises the notification.
        /// </summary>
        public ObservableCollection<QueueEntryViewModel> Queues
        {
            get
            {
                return queues;
            }
            set
            {
                queues = value;
                RaisePropertyChanged("Queues");
            }
        }

        public const string SelectedQueuePropertyName = "SelectedQueue";
        private QueueEntryViewModel selectedQueue;
        public QueueEntryViewModel SelectedQueue
        {
            get
            {
                return selectedQueue;
            }
            set
            {
                if (selectedQueue == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedQueuePropertyName);
                selectedQueue = value;
                RaisePropertyChanged(SelectedQueuePropertyName);
            }
        }

        private RelayCommand saveCommand;
        public RelayCommand SaveCommand
        {
            get
            {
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

        #region private methods & Event Handlers
        /// <summary>
        /// Skipped when not dirty; a failed save is only logged before the dialog is closed, and no
        /// message is shown to the user.
        /// </summary>
        private void OnSaveCommand()
        {
            //save changes in database
            if (IsDirty)
            {
                RaiseWorkStartedEvent();
                // Title and progress text are fixed literals here.
                ProgressDialogVm.Title = string.Format("Save Report ({0})", reportName);
                ProgressDialogVm.ProgressMessage = "Saving Queue Numbers...";
                Task task = Task.Factory.StartNew(Save);
                task.ContinueWith(_ =>
                {
                    if (_.IsFaulted)
                    {
                        SiAuto.Main.LogException(_.Exception);
                    }
                    RaiseWorkEndedEvent();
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
                foreach (var queue in dirtyQueues)
                {
                    // Example: dirty entries with Selected true, false and null produce one
                    // assign, one deassign, and no call for the third.
                    if(queue.Selected== true)
                    {
                        reportConfigRepository.AssignAllQueueNumbers(reportId, queue.QueueId);
                    }
                    else if(queue.Selected==false)
                    {
                        reportConfigRepository.DeassignAllQueueNumbers(reportId,queue.QueueId);
                    }
                }

                // Skipped if a repository call throws, so pending entries stay for a retry.
                ClearChanges();
            }
            SiAuto.Main.LeaveMethod(Level.Debug, this, "Save");
        }

        /// <summary>
        /// Drops pending changes and reloads from the repository; does nothing when clean.
        /// </summary>
        private void OnCancelCommand()
        {
            if (IsDirty)
            {
                ClearChanges();
                LoadData();  //Reload original data from db
            }            
        }

        private void OnReportConfigCancelChanges(ReportConfigCancelChangesArgs reportConfigCancelChangesArgs)
        {
            // Cancel messages for another report are ignored.
            if (reportId == reportConfigCancelChangesArgs.Id)
            {
                OnCancelCommand();
            }
        }
      
        /// <summary>
        /// Drops pending changes without reloading, so the edited selections stay visible.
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

        private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
        {
            // Cleared before the id is checked, so it empties even when switching to an unsaved
            // report.
            queueOriginSelectedNull.Clear();
            if (selectedReportConfigChangedArgs.Id <= 0) //new report selected and unsaved
            {
                //all data unloaded...
                Queues.Clear();                
                ClearChanges();
            }
            else
            {
                reportId = selectedReportConfigChangedArgs.Id;
                reportName = selectedReportConfigChangedArgs.Name;
                LoadData();
            }           
        }

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");
            BackgroundWorker worker = new BackgroundWorker();
            // Captured so the completion handler can tell whether the report changed while
            // loading.
            int loadReportId = reportId;

            // define the event handler
            worker.DoWork += (sender, args) =>
            {
                // The report id is taken when the load is requested.
                args.Result = reportConfigRepository.GetAllQueues(loadReportId);
            };

            worker.RunWorkerCompleted += (sender, args) =>
            {
                // A result for a report that is no longer current is discarded.
                if (loadReportId != reportId)
                {
                    return;
                }
                Queues.Clear();                
                List<QueueDto> queues = (List<QueueDto>)args.Result;
                
                foreach (var queue in queues)
                {
                    // reportId equals loadReportId at this point because of the check above.
                    Queues.Add(new QueueEntryViewModel()
                    {
                        ReportId = reportId,
                        QueueId = queue.Queue_ID,
                        Id = queue.ID,
                        Name = queue.Name,
                        ActiveFrom = queue.ActiveFrom,
                        ActiveTo = queue.ActiveTo,
                        Selected = queue.Selected
                    });

                    // A null Selected marks the queue's Queue_ID for queueOriginSelectedNull.
                    if (!queue.Selected.HasValue) // all Queue Numbers with this queue Id are not selected
                    {
                        queueOriginSelectedNull.Add(queue.Queue_ID);
                    }

                }                

            };

            // start the async operation
            worker.RunWorkerAsync();
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }

        /// <summary>
        /// Empties the pending list and notifies; the Queues contents are not changed.
        /// </summary>
        private void ClearChanges()
        {
            dirtyQueues.Clear();
            TriggerChange();
        }

        private void TriggerChange()
        {
            RaisePropertyChanged("IsDirty");            
            // After ClearChanges the count sent is 0, marking this report's queues as clean.
            Messenger.Default.Send<QueuesDirtyChangedArgs>(new QueuesDirtyChangedArgs() { ReportId = reportId, NumOfDirtyQueues = dirtyQueues.Count });
        }
        #endregion
    }
}

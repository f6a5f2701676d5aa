/*
 * Holds the queues of the selected report and tracks which of them have pending changes: a toggled
 * Selected value, or dirty queue numbers reported by another component. Messenger messages drive
 * it: a report change reloads the queues on a background worker, selection and queue-number
 * messages add queues to or remove them from the dirty list, and save, cancel and ignore messages
 * act on that list. Save calls the repository to assign or deassign all queue numbers of each
 * dirty queue on a background task while a progress dialog is shown, then clears the list. Each
 * change to the list is announced through IsDirty and a QueuesDirtyChangedArgs message with the
 * count.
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

#endregion

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public class QueueListViewModel : ViewModelBasevaldaNo
    {
        public const string SelectedQueuePropertyName = "SelectedQueue";

        /// <summary>
        /// Queues with pending changes, each held at most once. The list is also the lock object
        /// shared with Save on its worker thread.
        /// </summary>
        private readonly List<QueueEntryViewModel> dirtyQueues = new List<QueueEntryViewModel>();
        /// <summary>
        /// Queue ids whose Selected was null when loaded. OnQueueSelectedChanged never removes
        /// these from the dirty list once they are added. Cleared on every report change.
        /// </summary>
        private readonly List<int> queueOriginSelectedNull = new List<int>();
        private readonly IReportConfigRepository reportConfigRepository;
        private ObservableCollection<QueueEntryViewModel> queues = new ObservableCollection<QueueEntryViewModel>();
        private int reportId;
        private string reportName;
        private QueueEntryViewModel selectedQueue;
        private RelayCommand saveCommand;
        private RelayCommand cancelCommand;

        /// <summary>
        /// The save and cancel handlers act only when the message's Id equals reportId. The ignore
        /// handler clears the list whatever report the message names.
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
            Messenger.Default.Register<ReportConfigSaveArgs>(this, OnReportConfigSave);
            Messenger.Default.Register<QueuesSaveArgs>(this, OnQueuesSave);
        }

        public ObservableCollection<QueueEntryViewModel> Queues
        {
            get { return queues; }
            set
            {
                queues = value;
                RaisePropertyChanged("Queues");
            }
        }

        public QueueEntryViewModel SelectedQueue
        {
            get { return selectedQueue; }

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

        public bool IsDirty
        {
            get { return dirtyQueues.Any(); }
        }

        public RelayCommand SaveCommand
        {
            get { return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand)); }
        }

        public RelayCommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommand)); }
        }

        private void OnSaveCommand()
        {
            if (IsDirty)
            {
                RaiseWorkStartedEvent();

                ProgressDialogVm.Title = string.Format("Save Report ({0})", reportName);
                ProgressDialogVm.ProgressMessage = "Saving Queue Numbers...";

                // The exception is logged before the progress dialog closes. The dialog closes
                // whether Save threw or not, and FromCurrentSynchronizationContext requires this
                // to be called on the UI thread.
                Task.Factory.StartNew(Save).ContinueWith(
                    t =>
                    {
                        if (t.Exception != null)
                        {
                            SiAuto.Main.LogException(t.Exception);
                        }
                        RaiseWorkEndedEvent();
                    },
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private void Save()
        {
            SiAuto.Main.EnterMethod(this, "Save");
            // Rechecked on the worker thread. An empty list skips the repository and ClearChanges.
            if (IsDirty)
            {
                lock (dirtyQueues)
                {
                foreach (var selectedQueues in dirtyQueues)
                {
                    // Selected is nullable: true calls AssignAllQueueNumbers and false calls
                    // DeassignAllQueueNumbers. Null writes nothing for that queue, but
                    // ClearChanges still drops it from the list. A queue that is dirty only
                    // because of its numbers goes through the same branches, based on its Selected
                    // value.
                    if (selectedQueues.Selected == true)
                    {
                        reportConfigRepository.AssignAllQueueNumbers(reportId, selectedQueues.QueueId);
                    }
                    else if (selectedQueues.Selected == false)
                    {
                        reportConfigRepository.DeassignAllQueueNumbers(reportId, selectedQueues.QueueId);
                    }
                }
                // Reached only if every repository call returned. A throw keeps the list for the
                // next save.
                ClearChanges();
                }
            }
            SiAuto.Main.LeaveMethod(this, "Save");
        }

        /// <summary>
        /// Clearing the dirty list and reloading restores the stored Selected values. Does nothing
        /// when clean.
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

        private void OnQueueNumbersSave(QueueNumbersSaveArgs queueNumbersSaveArgs)
        {
            SiAuto.Main.EnterMethod(this, "OnQueueNumbersSave");

            // Refreshes one entry in place from the repository after its numbers were saved. The
            // dirty list is left as it was, and an unknown QueueId does nothing.
            var queue = Queues.FirstOrDefault(q => q.QueueId == queueNumbersSaveArgs.QueueId);
            if (queue != null)
            {
                var queueDto = reportConfigRepository.GetQueueInReportById(reportId, queueNumbersSaveArgs.QueueId);
                queue.ReportId = reportId;
                queue.QueueId = queueDto.Queue_ID;
                queue.Id = queueDto.ID;
                queue.Name = queueDto.Name;
                queue.Selected = queueDto.Selected;
            }

            SiAuto.Main.LeaveMethod(this, "OnQueueNumbersSave");
        }

        private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
        {
            ClearChanges();
        }

        private void OnQueueNumbersDirtyChanged(QueueNumbersDirtyChangedArgs queueNumbersDirtyChangedArgs)
        {
            var queue = Queues.FirstOrDefault(q => q.QueueId == queueNumbersDirtyChangedArgs.QueueId);
            if (queue != null)
            {
                lock (dirtyQueues)
                {
                    // A count of zero removes the queue and always broadcasts, even if the queue
                    // was not listed. A nonzero count adds the queue once; counts of 2, 3, 0 give
                    // add, nothing, remove.
                    if (queueNumbersDirtyChangedArgs.NumOfDirtyQueueNumbers == 0)
                    {
                        dirtyQueues.Remove(queue);
                        TriggerChange();
                    }
                    else if (!dirtyQueues.Contains(queue))
                    {
                        dirtyQueues.Add(queue);
                        TriggerChange();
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

        private void OnQueuesSave(QueuesSaveArgs queuesSaveArgs)
        {
            if (reportId == queuesSaveArgs.Id)
            {
                OnSaveCommand();
            }
        }

        private void OnQueueSelectedChanged(QueueSelectedChangedArgs queueSelectedChangedArgs)
        {
            var queue = Queues.FirstOrDefault(q => q.QueueId == queueSelectedChangedArgs.Id);
            if (queue != null)
            {
                lock (dirtyQueues)
                {
                    // The first change adds the queue. A later change treats the queue as back at
                    // its loaded value and removes it, unless the queue was loaded with null
                    // Selected, in which case it stays dirty.
                    if (!dirtyQueues.Contains(queue))
                    {
                        dirtyQueues.Add(queue);
                        TriggerChange();
                    }
                    else if (!queueOriginSelectedNull.Contains(queueSelectedChangedArgs.Id))
                    {
                        dirtyQueues.Remove(queue);
                        TriggerChange();
                    }
                }
            }
        }

        private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
        {
            // Cleared before every report change, so null-origin ids from an earlier report do not
            // carry over.
            queueOriginSelectedNull.Clear();
            // For an Id of zero or less, reportId and reportName keep their previous values, while
            // the queues and the dirty list are emptied.
            if (selectedReportConfigChangedArgs.Id > 0)
            {
                reportId = selectedReportConfigChangedArgs.Id;
                reportName = selectedReportConfigChangedArgs.Name;
                LoadData();
            }
            else
            {
                Queues.Clear();
                ClearChanges();
            }
        }

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(this, "LoadData");

            // Captured so the worker queries a fixed report. The completed handler discards the
            // result if reportId has since changed.
            var loadReportId = reportId;
            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.GetAllQueues(loadReportId);
            };

            backgroundWorker.RunWorkerCompleted += (sender, args) =>
            {
                if (loadReportId != reportId)
                {
                    return;
                }
                Queues.Clear();
                foreach (var queue in (List<ModelsAndContracts.ModelsDto.QueueDto>) args.Result)
                {
                    Queues.Add(new QueueEntryViewModel
                    {
                        ReportId = loadReportId,
                        QueueId = queue.Queue_ID,
                        Id = queue.ID,
                        Name = queue.Name,
                        ActiveFrom = queue.ActiveFrom,
                        ActiveTo = queue.ActiveTo,
                        Selected = queue.Selected
                    });
                    // Stores Queue_ID, the same key that OnQueueSelectedChanged compares against
                    // the message Id.
                    if (queue.Selected == null)
                    {
                        queueOriginSelectedNull.Add(queue.Queue_ID);
                    }
                }
            };

            backgroundWorker.RunWorkerAsync();

            SiAuto.Main.LeaveMethod(this, "LoadData");
        }

        private void ClearChanges()
        {
            lock (dirtyQueues)
            {
                dirtyQueues.Clear();
            }
            TriggerChange();
        }

        /// <summary>
        /// Unlike the project filter list, this view model exposes no select-all state, so only
        /// IsDirty is raised before the count is broadcast.
        /// </summary>
        private void TriggerChange()
        {
            RaisePropertyChanged("IsDirty");

            Messenger.Default.Send(new QueuesDirtyChangedArgs
            {
                ReportId = reportId,
                NumOfDirtyQueues = dirtyQueues.Count
            });
        }
    }
}

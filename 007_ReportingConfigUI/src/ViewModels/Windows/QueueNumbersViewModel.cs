/*
 * Edits which call numbers belong to one queue of one report, and keeps a list of changed entries
 * that have not been saved yet. OnQueueNumbersEdit sets the report and queue ids and loads the
 * entries in the background. Save writes each changed entry to the repository, and a QueueSaveArgs
 * message for the same ids assigns or removes every changed entry at once. Cancel, the
 * ignore-changes message and any save clear the change list. Each clear reports the current dirty
 * count for these ids through the messenger.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using static Gurock.SmartInspect.SiAuto;

namespace ReportingConfig.UI.ViewModels.Windows
{
    public partial class QueueNumbersViewModel : ViewModelBase
    {
        private readonly IReportConfigRepository reportConfigRepository;
        public const string SelectedQueueNumberPropertyName = "SelectedQueueNumber";
        public const string IsAllSelectedPropertyName = "IsAllSelected";

        /// <summary>
        /// These ids select the queue being edited; they are used in every repository call and in
        /// the messages this view model sends.
        /// </summary>
        private int reportId;
        private int queueId;
        /// <summary>
        /// Entries changed since the last load or save; TriggerChange sends its count, and
        /// ClearChanges empties it.
        /// </summary>
        private readonly List<QueueNumberEntryViewModel> dirtyQueueNumbers = new List<QueueNumberEntryViewModel>();
        private ObservableCollection<QueueNumberEntryViewModel> queueNumbers = new ObservableCollection<QueueNumberEntryViewModel>();
        private QueueNumberEntryViewModel selectedQueueNumber;
        private RelayCommand saveCommand;
        private RelayCommand cancelCommand;

        public QueueNumbersViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
            // The handlers are registered on Messenger.Default for this instance as soon as it is
            // built.
            Messenger.Default.Register<QueueNumberSelectedChangedArgs>(this, OnQueueNumberSelectedChanged);
            Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
            Messenger.Default.Register<QueueNumbersEditArgs>(this, OnQueueNumbersEdit);
            Messenger.Default.Register<QueueSaveArgs>(this, OnQueueSave);
        }

        /// <summary>
        /// Returns the name and ID of the queue.
        /// </summary>
        public string Header
        {
            get
            {
                var header = "Queue: ";
                var queue = reportConfigRepository.GetQueueById(queueId);
                // A queue named "Support" with ID 7 gives "Queue: Support (7)"; the queue is
                // fetched from the repository on every read.
                return header + queue.Name + " (" + queue.ID + ")";
            }
        }

        /// <summary>
        /// List with all queue numbers.
        /// </summary>
        public ObservableCollection<QueueNumberEntryViewModel> QueueNumbers
        {
            get { return queueNumbers; }
            
            set
            {
                queueNumbers = value;
                RaisePropertyChanged("QueueNumbers");
            }
        }

        /// <summary>
        /// The currently selected queue member.
        /// </summary>
        public QueueNumberEntryViewModel SelectedQueueNumber
        {
            get { return selectedQueueNumber; }

            set
            {
                // Assigning the entry that is already selected raises no change events.
                if (selectedQueueNumber == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedQueueNumberPropertyName);
                selectedQueueNumber = value;
                RaisePropertyChanged(SelectedQueueNumberPropertyName);
            }
        }

        public RelayCommand SaveCommand
        {
            get
            {
                return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand));
            }
        }

        public RelayCommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommand));
            }
        }

        /// <summary>
        /// Save all queue numbers.
        /// </summary>
        private void OnSaveCommand()
        {
            Main.EnterMethod(Gurock.SmartInspect.Level.Debug, this, "OnSaveCommand");
            if (IsDirty)
            {
                // Each changed entry is written according to its own Selected flag: selected
                // entries are assigned to the queue, cleared ones are removed from it.
                foreach (var qn in dirtyQueueNumbers)
                {
                    if (qn.Selected)
                    {
                        reportConfigRepository.AssignQueueNumber(reportId, queueId, qn.CallNumberId);
                    }
                    else
                    {
                        reportConfigRepository.DeassignQueueNumber(reportId, queueId, qn.CallNumberId);
                    }
                }
                // The save message and the cleared dirty count are sent only when something was
                // written; the close message below is sent in either case.
                Messenger.Default.Send(new QueueNumbersSaveArgs {QueueId = queueId });
                ClearChanges();
            }
            Messenger.Default.Send(new CloseWindowArgs());
            Main.LeaveMethod(Gurock.SmartInspect.Level.Debug, this, "OnSaveCommand");
        }

        /// <summary>
        /// Discard all changes and close window.
        /// </summary>
        private void OnCancelCommand()
        {
            if (IsDirty)
            {
                // Changes are cleared and the entries are reloaded from the repository, so the
                // list shows the stored state again the next time it is shown.
                ClearChanges();
                LoadData();
            }
            Messenger.Default.Send(new CloseWindowArgs());
        }

        /// <summary>
        /// Save queue selection if save all action was triggered.
        /// </summary>
        /// <param name="queueSaveArgs">Save queue action arguments.</param>
        private void OnQueueSave(QueueSaveArgs queueSaveArgs)
        {
            Main.EnterMethod(Gurock.SmartInspect.Level.Debug, this, "OnQueueSave");
            // Messages for any other report or queue are ignored.
            if (queueSaveArgs.ReportId == reportId && queueSaveArgs.QueueId == queueId)
            {
                // Unlike the save command, this uses the message's Selected flag for every changed
                // entry, so all of them are assigned or all are removed.
                if (queueSaveArgs.Selected)
                {
                    foreach (var qn in dirtyQueueNumbers)
                    {
                        reportConfigRepository.AssignQueueNumber(reportId, queueId, qn.CallNumberId);
                    }
                }
                else
                {
                    foreach (var qn in dirtyQueueNumbers)
                    {
                        reportConfigRepository.DeassignQueueNumber(reportId, queueId, qn.CallNumberId);
                    }
                }
                ClearChanges();
            }
            Main.LeaveMethod(Gurock.SmartInspect.Level.Debug, this, "OnQueueSave");
        }

        /// <summary>
        /// Load queue numbers.
        /// </summary>
        /// <param name="queueNumbersEditArgs">Send queue number edit action.</param>
        private void OnQueueNumbersEdit(QueueNumbersEditArgs queueNumbersEditArgs)
        {
            // Changes made for a previously shown queue are dropped, not carried over. The cleared
            // dirty count is sent for that queue before the ids change.
            if (dirtyQueueNumbers.Count > 0)
            {
                ClearChanges();
            }

            reportId = queueNumbersEditArgs.ReportId;
            queueId = queueNumbersEditArgs.QueueId;
            LoadData();
        }

        /// <summary>
        /// Load data for queue number ist.
        /// </summary>
        private void LoadData()
        {
            Main.EnterMethod(Gurock.SmartInspect.Level.Debug, this, "LoadData");
            // GetAllQueueNumbers runs in DoWork on a background thread; RunWorkerCompleted runs on
            // the thread that started the worker, where the bound collection can be changed.
            var bw = new BackgroundWorker();
            bw.DoWork += delegate(object sender, DoWorkEventArgs args)
            {
                args.Result = reportConfigRepository.GetAllQueueNumbers(reportId, queueId);
            };
            bw.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs args)
            {
                // The old entries are removed only after the new ones arrive, and the list is then
                // rebuilt from the repository results.
                QueueNumbers.Clear();
                var queueNumbers = (List<QueueNumberDto>)args.Result;
                foreach (var queueNumber in queueNumbers)
                {
                    QueueNumbers.Add(new QueueNumberEntryViewModel 
                    { 
                        ReportId = reportId,
                        QueueId = queueId,
                        CallNumberId = queueNumber.CallNumber_ID,
                        Number = queueNumber.Number,
                        Selected = queueNumber.Selected
                    });
                }
                // IsAllSelected is raised after the list is filled, so bindings read it against
                // the new entries.
                RaisePropertyChanged(IsAllSelectedPropertyName);
            };
            bw.RunWorkerAsync();
            Main.LeaveMethod(Gurock.SmartInspect.Level.Debug, this, "LoadData");
        }

        /// <summary>
        /// Called form all other models with no changes, all changes must be ignored.
        /// </summary>
        /// <param name="obj">No arguments needed.</param>
        private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
        {
            // The message has no content; receiving it is enough to drop every pending change.
            ClearChanges();
        }

        /// <summary>
        /// Discard all changes.
        /// </summary>
        private void ClearChanges()
        {
            dirtyQueueNumbers.Clear();
            // The property events and the dirty-count message are sent even if the list was
            // already empty.
            TriggerChange();
        }

        private void TriggerChange()
        {
            RaisePropertyChanged("IsDirty");
            RaisePropertyChanged(IsAllSelectedPropertyName);
            // The report id, queue id and count are read when the message is sent, so a zero count
            // goes out for the ids current at that moment.
            Messenger.Default.Send(new QueueNumbersDirtyChangedArgs {ReportId = reportId, QueueId = queueId, NumOfDirtyQueueNumbers = dirtyQueueNumbers.Count});
        }
    }
}

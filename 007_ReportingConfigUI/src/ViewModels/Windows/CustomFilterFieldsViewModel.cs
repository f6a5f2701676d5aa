/*
 * Edits which fields of one custom filter are assigned to one report, holding changed entries in a
 * pending list until they are saved or discarded. A CustomFilterFieldsEditArgs message sets the
 * report and filter ids, clears pending changes and loads the field list on a background worker.
 * Saving applies each pending entry as an assign or deassign according to its own Selected flag,
 * announces the save and closes the window; cancelling discards changes, reloads and closes. A
 * QueueSaveArgs message for the same report and filter applies all pending entries with one assign
 * or deassign choice taken from the message. Each clear of the pending list re-raises IsDirty and
 * IsAllSelected and broadcasts the remaining count.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Gurock.SmartInspect;
using static Gurock.SmartInspect.SiAuto;

namespace ReportingConfig.UI.ViewModels.Windows
{
    public partial class CustomFilterFieldsViewModel : ViewModelBase
    {
        #region Fields

        private readonly IReportConfigRepository reportConfigRepository;

        /// <summary>
        /// Set only by OnCustomFilterFieldsEdit and 0 until that message arrives; together with
        /// customFilterId it keys every repository call and is matched against incoming
        /// QueueSaveArgs.
        /// </summary>
        private int reportId;

        private int customFilterId;

        /// <summary>
        /// Can be swapped through the CustomFilterFields setter; LoadData clears and refills
        /// whichever instance the property holds at completion time.
        /// </summary>
        private ObservableCollection<CustomFilterFieldEntryViewModel> customFilterFields = new ObservableCollection<CustomFilterFieldEntryViewModel>();

        private CustomFilterFieldEntryViewModel selectedCustomFilterField;

        /// <summary>
        /// Pending changes; cleared on edit, save, cancel, queued save and ignore-changes, and its
        /// Count is what CustomFilterFieldsDirtyChangedArgs reports.
        /// </summary>
        private readonly List<CustomFilterFieldEntryViewModel> dirtyCustomFilterFields =
            new List<CustomFilterFieldEntryViewModel>();

        private RelayCommand saveCommand;

        private RelayCommand cancelCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CustomFilterFieldsViewModel class.
        /// </summary>
        public CustomFilterFieldsViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            // Four messages drive this view model: selection changes, discarding changes, opening
            // a filter for edit, and saving queued changes.
            Messenger.Default.Register<CustomFilterFieldSelectedChangedArgs>(this, OnCustomFilterFieldSelectedChanged);
            Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
            Messenger.Default.Register<CustomFilterFieldsEditArgs>(this, OnCustomFilterFieldsEdit);
            Messenger.Default.Register<QueueSaveArgs>(this, OnQueueSave);
        }

        #endregion

        #region Properties

        public string Header
        {
            get
            {
                // Queried from the repository synchronously on every read, using the current
                // customFilterId; a filter named Region yields "Custom Filter: Region".
                var customFilter = reportConfigRepository.GetCustomFilterById(customFilterId);

                var toReturn = "Custom Filter: " + customFilter.Name;
                return toReturn;
            }
        }

        public ObservableCollection<CustomFilterFieldEntryViewModel> CustomFilterFields
        {
            get { return customFilterFields; }
            // No equality check, so assigning the same collection still raises the notification.
            set
            {
                customFilterFields = value;
                RaisePropertyChanged("CustomFilterFields");

            }
        }

        public CustomFilterFieldEntryViewModel SelectedCustomFilterField
        {
            get { return selectedCustomFilterField; }

            set
            {
                if (selectedCustomFilterField == value) return;

                RaisePropertyChanging(SelectedCustomFilterFieldPropertyName);

                selectedCustomFilterField = value;

                // ReSharper disable once ExplicitCallerInfoArgument
                RaisePropertyChanged(SelectedCustomFilterFieldPropertyName);
            }
        }

        #endregion

        public RelayCommand SaveCommand =>
            saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand));

        public RelayCommand CancelCommand =>
            cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommand));

        public const string SelectedCustomFilterFieldPropertyName = "SelectedCustomFilterField";
        public const string IsAllSelectedPropertyName = "IsAllSelected";

        private void OnSaveCommand()
        {
            Main.EnterMethod(Level.Debug, this, nameof(OnSaveCommand));

            // When nothing is pending, nothing is written and no save message is sent, but the
            // window is still closed below.
            if (IsDirty)
            {
                foreach (var fieldEntry in dirtyCustomFilterFields)
                {
                    // An entry with Selected true becomes AssignCustomFilterField(reportId,
                    // customFilterId, its field id); with Selected false it becomes
                    // DeassignCustomFilterField with the same arguments.
                    if (fieldEntry.Selected)
                    {
                        reportConfigRepository.AssignCustomFilterField(reportId, customFilterId, fieldEntry.CustomFilterFieldId);
                    }
                    else
                    {
                        reportConfigRepository.DeassignCustomFilterField(reportId, customFilterId, fieldEntry.CustomFilterFieldId);
                    }
                }

                Messenger.Default.Send(new CustomFilterFieldsSaveArgs
                {
                    CustomFilterId = customFilterId
                });

                // Runs after the save message, so the dirty-changed message it sends reports zero
                // pending fields.
                ClearChanges();
            }

            // Sent on every save, dirty or not.
            Messenger.Default.Send(new CloseWindowArgs
            {

            });

            Main.LeaveMethod(Level.Debug, this, nameof(OnSaveCommand));
        }

        private void OnCancelCommand()
        {
            // A reload is only started when something was pending; it replaces the entries with
            // values from the repository.
            if (IsDirty)
            {
                ClearChanges();
                LoadData();
            }

            Messenger.Default.Send(new CloseWindowArgs
            {

            });
        }

        private void OnQueueSave(QueueSaveArgs queueSaveArgs)
        {
            Main.EnterMethod(Level.Debug, this, nameof(OnQueueSave));

            // Both ids must match the ones being edited; queued saves for any other report or
            // filter are ignored.
            if (queueSaveArgs.ReportId == reportId && queueSaveArgs.QueueId == customFilterId)
            {
                // The message's Selected flag decides for every pending entry, not each entry's
                // own flag: with Selected false, each pending field is deassigned even if its
                // entry is checked.
                if (queueSaveArgs.Selected)
                {
                    // Save changes to database...
                    foreach (var fieldEntry in dirtyCustomFilterFields)
                    {
                        reportConfigRepository.AssignCustomFilterField(reportId, customFilterId, fieldEntry.CustomFilterFieldId);
                    }
                }
                else
                {
                    // Save changes to database...
                    foreach (var fieldEntry in dirtyCustomFilterFields)
                    {
                        reportConfigRepository.DeassignCustomFilterField(reportId, customFilterId, fieldEntry.CustomFilterFieldId);
                    }
                }

                ClearChanges();
            }

            Main.LeaveMethod(Level.Debug, this, nameof(OnQueueSave));
        }

        private void OnCustomFilterFieldsEdit(CustomFilterFieldsEditArgs customFilterFieldsEditArgs)
        {
            reportId = customFilterFieldsEditArgs.ReportId;
            customFilterId = customFilterFieldsEditArgs.CustomFilterId;

            // Cleared directly rather than through ClearChanges, so opening a filter raises
            // IsDirty but sends no dirty-changed message.
            dirtyCustomFilterFields.Clear();
            RaisePropertyChanged(nameof(IsDirty));

            LoadData();
        }

        private void LoadData()
        {
            Main.EnterMethod(Level.Debug, this, nameof(LoadData));

            var bw = new BackgroundWorker();
            // Reads reportId and customFilterId when the worker runs, off the UI thread.
            bw.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.GetAllCustomFilterFields(reportId, customFilterId);
            };
            // Raised back on the starting thread, so the bound collection is changed there; the
            // result is cast to List<CustomFilterFieldDto>.
            bw.RunWorkerCompleted += (sender, args) =>
            {
                CustomFilterFields.Clear();
                var customFilterFields = (List<CustomFilterFieldDto>)args.Result;

                foreach (var customFilterFieldDto in customFilterFields)
                {
                    CustomFilterFields.Add(new CustomFilterFieldEntryViewModel
                    {
                        ReportId = reportId,
                        CustomFilterId = customFilterId,
                        CustomFilterFieldId = customFilterFieldDto.CustomFilterField_ID,
                        Value = customFilterFieldDto.Value,
                        Selected = customFilterFieldDto.Selected
                    });
                }

                RaisePropertyChanged(IsAllSelectedPropertyName);
            };
            bw.RunWorkerAsync();

            // RunWorkerAsync returns at once, so this is logged before the fields have finished
            // loading.
            Main.LeaveMethod(Level.Debug, this, nameof(LoadData));
        }

        private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
        {
            // Only the pending list is cleared; the loaded entries keep whatever Selected values
            // they show.
            ClearChanges();
        }

        private void ClearChanges()
        {
            dirtyCustomFilterFields.Clear();
            TriggerChange();
        }

        private void TriggerChange()
        {
            RaisePropertyChanged(nameof(IsDirty));
            RaisePropertyChanged(IsAllSelectedPropertyName);

            // After ClearChanges this carries NumOfDirtyCustomFilterFields = 0 for the current
            // report and filter ids.
            Messenger.Default.Send(new CustomFilterFieldsDirtyChangedArgs
            {
                ReportId = reportId,
                CustomFilterId = customFilterId,
                NumOfDirtyCustomFilterFields = dirtyCustomFilterFields.Count
            });
        }
    }
}

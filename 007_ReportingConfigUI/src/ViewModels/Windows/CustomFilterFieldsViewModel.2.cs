/*
 * Drives an edit window that lists the fields of one custom filter within one report, tracks which
 * field selections the user has toggled, and writes those toggles to the repository. An edit
 * message sets the report and filter ids and loads the field list on a background worker.
 * Per-field selection messages then add entries to or remove them from a dirty list. Save, or a
 * matching queue-save message, assigns or deassigns the dirty fields, while Cancel and the
 * ignore-changes message drop them. Every change to the dirty list goes through TriggerChange, so
 * bindings and other listeners receive the new dirty count together with the current ids.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;

namespace ReportingConfig.UI.ViewModels.Windows
{
    public class CustomFilterFieldsViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared property names keep the change notifications and the bound names in step.
        /// </summary>
        public const string SelectedCustomFilterFieldPropertyName = "SelectedCustomFilterField";
        public const string IsAllSelectedPropertyName = "IsAllSelected";

        public ObservableCollection<CustomFilterFieldEntryViewModel> CustomFilterFields
        {
            get { return customFilterFields; }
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
                // Assigning the same entry again returns early, so no changing or changed
                // notification is raised.
                if (selectedCustomFilterField == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedCustomFilterFieldPropertyName);
                selectedCustomFilterField = value;
                RaisePropertyChanged(SelectedCustomFilterFieldPropertyName);
            }
        }

        public bool IsDirty
        {
            // True while at least one toggled field is waiting to be written.
            get { return dirtyCustomFilterFields.Any(); }
        }

        public bool? IsAllSelected
        {
            // Three-state result: an empty list gives false, all selected gives true, none
            // selected gives false, and a mix gives null. For example, three fields with two of
            // them selected give null.
            get { return CustomFilterFields.Any() ? CustomFilterFields.All(sg => sg.Selected) ? true : CustomFilterFields.All(sg => !sg.Selected) ? false : (bool?) null : false; }
            set
            {
                RaisePropertyChanging(IsAllSelectedPropertyName);
                // A three-state checkbox clicked while mixed can pass null, which is treated as
                // clearing every field.
                if (value == null)
                {
                    value = false;
                }
                // Only fields whose state differs from the target are touched, so fields already
                // matching are left as they are.
                foreach(var reportFilterField in CustomFilterFields.Where(qn => qn.Selected != value))
                {
                    reportFilterField.SetSelected(value == true);
                }
                RaisePropertyChanged(IsAllSelectedPropertyName);
            }
        }

        /// <summary>
        /// Each handler runs for every message of its type sent anywhere in the application. The
        /// handlers that compare ids use them to ignore messages meant for other filters.
        /// </summary>
        public CustomFilterFieldsViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            Messenger.Default.Register<CustomFilterFieldSelectedChangedArgs>(this, OnCustomFilterFieldSelectedChanged);
            Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
            Messenger.Default.Register<CustomFilterFieldsEditArgs>(this, OnCustomFilterFieldsEdit);
            Messenger.Default.Register<QueueSaveArgs>(this, OnQueueSave);
        }

        public string Header
        {
            get
            {
                // Looks up the filter on every read, using the customFilterId set by the most
                // recent edit message.
                var customFilter = reportConfigRepository.GetCustomFilterById(customFilterId);
                return "Custom Filter: " + customFilter.Name;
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

        private void OnSaveCommand()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnSaveCommand");

            // Each dirty field is written in its current direction. A field toggled twice has
            // already left the dirty list, so it is not written at all.
            if(IsDirty)
            {
                foreach (var reportFilterField in dirtyCustomFilterFields)
                {
                    if(reportFilterField.Selected)
                    {
                        reportConfigRepository.AssignCustomFilterField(reportId, customFilterId,
                                                                       reportFilterField.CustomFilterFieldId);
                    }
                    else
                    {
                        reportConfigRepository.DeassignCustomFilterField(reportId, customFilterId,
                                                                         reportFilterField.CustomFilterFieldId);
                    }
                }
                // Listeners learn which filter was saved before the dirty list is emptied and the
                // zero count is broadcast.
                Messenger.Default.Send(new CustomFilterFieldsSaveArgs { CustomFilterId = customFilterId });
                ClearChanges();
            }

            // The window closes whether or not anything was written.
            Messenger.Default.Send(new CloseWindowArgs());

            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnSaveCommand");
        }

        private void OnCancelCommand()
        {
            // Clearing comes first so the zero count is broadcast. The reload then rebuilds the
            // entries from stored data, so unsaved checkbox states are discarded.
            if(IsDirty)
            {
                ClearChanges();
                LoadData();
            }

            Messenger.Default.Send(new CloseWindowArgs());
        }

        private void OnQueueSave(QueueSaveArgs queueSaveArgs)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnQueueSave");

            // The message's QueueId is matched against customFilterId, and only the filter this
            // window currently shows reacts.
            if(queueSaveArgs.ReportId == reportId && queueSaveArgs.QueueId == customFilterId)
            {
                // One direction from the message applies to every dirty field, regardless of each
                // field's own Selected value.
                if(queueSaveArgs.Selected)
                {
                    foreach (var reportFilterField in dirtyCustomFilterFields)
                    {
                        reportConfigRepository.AssignCustomFilterField(reportId, customFilterId, reportFilterField.CustomFilterFieldId);
                    }
                }
                else
                {
                    foreach (var reportFilterField in dirtyCustomFilterFields)
                    {
                        reportConfigRepository.DeassignCustomFilterField(reportId, customFilterId, reportFilterField.CustomFilterFieldId);
                    }
                }

                ClearChanges();
            }
            
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnQueueSave");
        }

        private void OnCustomFilterFieldsEdit(CustomFilterFieldsEditArgs customFilterFieldsEditArgs)
        {
            // Changes made for a previously shown filter are dropped, and the cleared dirty count
            // is sent for that filter before the ids change.
            if (dirtyCustomFilterFields.Count > 0)
            {
                ClearChanges();
            }

            reportId = customFilterFieldsEditArgs.ReportId;
            customFilterId = customFilterFieldsEditArgs.CustomFilterId;

            LoadData();
        }

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");

            var worker = new BackgroundWorker();
            // The repository call runs on a worker thread. RunWorkerCompleted is raised back on
            // the starting UI thread, where the bound collection can be changed. Both lambdas read
            // reportId and customFilterId when they run, so they use the ids current at that
            // moment.
            worker.DoWork += (sender, args) => args.Result = reportConfigRepository.GetAllCustomFilterFields(reportId, customFilterId);
            worker.RunWorkerCompleted += (sender, args) =>
                                             {
                                                 // Entries are rebuilt as new objects rather than
                                                 // updated in place.
                                                 CustomFilterFields.Clear();
                                                 // If the repository call threw, reading args.Result
                                                 // rethrows that error here. Otherwise the result is
                                                 // cast to a list of DTOs.
                                                 foreach (var customFilterField in (List<CustomFilterFieldDto>) args.Result)
                                                 {
                                                    CustomFilterFields.Add(new CustomFilterFieldEntryViewModel
                                                                                      {
                                                                                          ReportId = reportId,
                                                                                          CustomFilterId = customFilterId,
                                                                                          CustomFilterFieldId = customFilterField.CustomFilterField_ID,
                                                                                          Value = customFilterField.Value,
                                                                                          Selected = customFilterField.Selected
                                                                                 });
                                                 }
                                                 // The tri-state value depends on the new list, so
                                                 // the checkbox bound to it must re-read it.
                                                 RaisePropertyChanged(IsAllSelectedPropertyName);
                                             };
            worker.RunWorkerAsync();

            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }

        private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
        {
            ClearChanges();
        }

        private void OnCustomFilterFieldSelectedChanged(CustomFilterFieldSelectedChangedArgs customFilterFieldSelectedChangedArgs)
        {
            if(reportId == customFilterFieldSelectedChangedArgs.ReportId &&
               customFilterId == customFilterFieldSelectedChangedArgs.CustomFilterId)
            {
                var changedReportFilterField = CustomFilterFields.FirstOrDefault(qn => qn.CustomFilterFieldId == customFilterFieldSelectedChangedArgs.Id);
                if(changedReportFilterField != null)
                {
                    // Remove and then Add act as a toggle. For example, checking field 5 gives a
                    // dirty count of 1, and unchecking it again removes it and gives 0, so only
                    // net changes stay in the list.
                    if (!dirtyCustomFilterFields.Remove(changedReportFilterField))
                    {
                        dirtyCustomFilterFields.Add(changedReportFilterField);
                    }
                    TriggerChange();
                }

                // The changed field is excluded, and the others are compared against the new state
                // carried by the message.
                var remainingReportFilterFields = CustomFilterFields.Where(qn => qn.CustomFilterFieldId != customFilterFieldSelectedChangedArgs.Id).ToList();
                // All is true on an empty list, so a filter with a single field always reports
                // "all" for its new state.
                if(remainingReportFilterFields.All(qn => qn.Selected == customFilterFieldSelectedChangedArgs.Selected))
                {
                    Messenger.Default.Send(new AllCustomFilterFieldsSelectedArgs
                                               {
                                                   CustomFilterId = customFilterId,
                                                   Selected = customFilterFieldSelectedChangedArgs.Selected
                                               });
                }
                // This condition is the negation of the one above, so exactly one of the two
                // summary messages is sent for each handled change.
                if(remainingReportFilterFields.Any(qn => qn.Selected != customFilterFieldSelectedChangedArgs.Selected))
                {
                    Messenger.Default.Send(new SomeCustomFilterFieldsSelectedArgs { CustomFilterId = customFilterId });
                }
            }
        }

        /// <summary>
        /// Only the tracking is dropped: entries keep whatever Selected value they hold until the
        /// data is reloaded.
        /// </summary>
        private void ClearChanges()
        {
            dirtyCustomFilterFields.Clear();
            TriggerChange();
        }

        /// <summary>
        /// Broadcasts the dirty count under the current ids. This is why OnCustomFilterFieldsEdit
        /// clears before it changes those ids.
        /// </summary>
        private void TriggerChange()
        {
            RaisePropertyChanged("IsDirty");
            RaisePropertyChanged(IsAllSelectedPropertyName);
            Messenger.Default.Send(new CustomFilterFieldsDirtyChangedArgs
                                       {
                                           ReportId = reportId,
                                           CustomFilterId = customFilterId,
                                           NumOfDirtyCustomFilterFields = dirtyCustomFilterFields.Count
                                       });
        }

        private readonly IReportConfigRepository reportConfigRepository;
        private int reportId;
        private int customFilterId;
        /// <summary>
        /// Holds the entries whose selection has been toggled an odd number of times since the last
        /// clear.
        /// </summary>
        private readonly List<CustomFilterFieldEntryViewModel> dirtyCustomFilterFields = new List<CustomFilterFieldEntryViewModel>();
        /// <summary>
        /// Bound to the view; LoadData clears and refills this same instance rather than replacing
        /// it.
        /// </summary>
        private ObservableCollection<CustomFilterFieldEntryViewModel> customFilterFields = new ObservableCollection<CustomFilterFieldEntryViewModel>();
        private CustomFilterFieldEntryViewModel selectedCustomFilterField;
        private RelayCommand saveCommand;
        private RelayCommand cancelCommand;
    }
}

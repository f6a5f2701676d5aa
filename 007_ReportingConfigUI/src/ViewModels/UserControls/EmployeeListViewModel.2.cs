/*
 * Keeps the employee checklist for the currently selected report config and tracks which entries
 * the user has toggled since the last load, save or cancel. Messenger messages drive it. A report
 * selection change reloads the list on a background worker. Each employee-toggle message adds that
 * entry to, or removes it from, the dirty list. Save and cancel messages for the matching report
 * id run the same paths as the Save and Cancel commands. Every change to the dirty list goes
 * through TriggerChange, which re-raises the dirty and select-all bindings and broadcasts the new
 * count.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using ReportingConfig.ModelsAndContracts.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public class EmployeeListViewModel : ViewModelBasevaldaNo
    {
        /// <summary>
        /// Names passed to RaisePropertyChanging/RaisePropertyChanged, so they must match the
        /// property names exactly or bindings will not refresh.
        /// </summary>
        public const string SelectedEmployeePropertyName = "SelectedEmployee";
        public const string IsAllSelectedPropertyName = "IsAllSelected";

        private readonly IReportConfigRepository reportConfigRepository;

        private EmployeeEntryViewModel selectedEmployee;

        private RelayCommand saveCommand;
        private RelayCommand cancelCommand;

        /// <summary>
        /// Id of the report whose employees are shown. It is only ever set from a positive id, and
        /// the save and cancel handlers compare incoming message ids against it.
        /// </summary>
        private int reportId;
        private string reportName;

        /// <summary>
        /// Works as a toggle set: a first change message for an entry adds it, and a second removes
        /// it. Ticking and then unticking an entry therefore leaves it clean. Access is locked
        /// because Save walks this list on a task thread.
        /// </summary>
        private readonly List<EmployeeEntryViewModel> dirtyEmployees = new List<EmployeeEntryViewModel>();

        private ObservableCollection<EmployeeEntryViewModel> employees = new ObservableCollection<EmployeeEntryViewModel>();

        public EmployeeListViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            Messenger.Default.Register<SelectedReportConfigChangedArgs>(this, OnSelectedReportConfigChanged);
            Messenger.Default.Register<EmployeeSelectedChangedArgs>(this, OnEmployeeSelectedChanged);
            // The save and cancel messages carry a report id, and their handlers ignore any id
            // other than reportId.
            Messenger.Default.Register<EmployeesSaveArgs>(this, OnEmployeesSave);
            Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
            Messenger.Default.Register<ReportConfigCancelChangesArgs>(this, OnReportConfigCancelChanges);
            Messenger.Default.Register<ReportConfigSaveArgs>(this, OnReportConfigSave);
        }

        #region Binding properties

        public ObservableCollection<EmployeeEntryViewModel> Employees
        {
            get { return employees; }
            set
            {
                employees = value;
                RaisePropertyChanged("Employees");
            }
        }

        public EmployeeEntryViewModel SelectedEmployee
        {
            get { return selectedEmployee; }
            set
            {
                if (selectedEmployee == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedEmployeePropertyName);
                selectedEmployee = value;
                RaisePropertyChanged(SelectedEmployeePropertyName);
            }
        }

        public bool IsDirty
        {
            get
            {
                return dirtyEmployees.Any();
            }
        }

        /// <summary>
        /// Tri-state for a header checkbox: true when every entry is ticked, and false when none
        /// are ticked or the list is empty. With 3 entries of which 2 are ticked, it returns null
        /// (mixed).
        /// </summary>
        public bool? IsAllSelected
        {
            get
            {
                if (Employees.Any())
                {
                    if (Employees.All(sg => sg.Selected))
                    {
                        return true;
                    }

                    if (Employees.All(sg => !sg.Selected))
                    {
                        return false;
                    }

                    return null;
                }

                return false;
            }
            set
            {
                RaisePropertyChanging(IsAllSelectedPropertyName);

                // A null request (the mixed state) is treated as false, so it unticks everything.
                if (!value.HasValue)
                {
                    value = false;
                }

                // Only entries not already in the target state get SetSelected. For example,
                // target true with 5 entries, 3 already ticked, gives 2 calls.
                foreach (var employee in Employees.Where(sg => sg.Selected != value))
                {
                    // Value is non-null at this point; this only turns the bool? into a bool.
                    var selected = value == true ? true : false;
                    employee.SetSelected(selected);
                }

                RaisePropertyChanged(IsAllSelectedPropertyName);
            }
        }

        public RelayCommand SaveCommand
        {
            // Created lazily on first access and then reused for the lifetime of this instance.
            get { return saveCommand ?? (saveCommand = new RelayCommand(OnSaveCommand)); }
        }

        public RelayCommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = new RelayCommand(OnCancelCommand)); }
        }

        #endregion

        #region Command implementations

        /// <summary>
        /// Does nothing when no entry is dirty. FromCurrentSynchronizationContext throws if there
        /// is no synchronization context, so this must run on the UI thread, both from the command
        /// and from the message handlers that call it.
        /// </summary>
        private void OnSaveCommand()
        {
            if (IsDirty)
            {
                RaiseWorkStartedEvent();

                ProgressDialogVm.Title = string.Format(RcLocalization.ProgressDialog_Title_SaveReport, reportName);
                ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_SaveEmployees;

                // ContinueWith runs after both success and fault, so the progress dialog is closed
                // either way; a fault is only logged.
                Task.Factory.StartNew(Save).ContinueWith(t =>
                {
                    SiAuto.Main.LogMessage("Closing Velvodex Group Progressbar...");
                    RaiseWorkEndedEvent();

                    if (t.IsFaulted)
                    {
                        SiAuto.Main.LogException(t.Exception);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }            
        }

        /// <summary>
        /// Runs on a task thread and makes one repository call per dirty entry, using the entry's
        /// current Selected value: true assigns, false deassigns.
        /// </summary>
        private void Save()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "Save");

            if (IsDirty)
            {
                // The lock stops toggle messages from changing the list during the loop.
                // ClearChanges takes the same lock again, which Monitor allows on the same thread.
                lock (dirtyEmployees)
                {
                foreach (var employeeEntryViewModel in dirtyEmployees)
                {
                    if (employeeEntryViewModel.Selected)
                    {
                        reportConfigRepository.AssignEmployee(reportId, employeeEntryViewModel.DataProtectionEmployees_ID);
                    }
                    else
                    {
                        reportConfigRepository.DeassignEmployee(reportId, employeeEntryViewModel.DataProtectionEmployees_ID);
                    }
                }

                // Only reached if every repository call returned; an exception skips it and the
                // dirty entries remain.
                ClearChanges();
                }
            }

            SiAuto.Main.LeaveMethod(Level.Debug, this, "Save");
        }

        /// <summary>
        /// Discards the toggles and reloads from the repository so the ticks match the stored state
        /// again. Does nothing when clean.
        /// </summary>
        private void OnCancelCommand()
        {
            if (IsDirty)
            {
                ClearChanges();
                LoadData();
            }
        }

        #endregion

        #region Message handling

        private void OnReportConfigCancelChanges(ReportConfigCancelChangesArgs reportConfigCancelChangesArgs)
        {
            if (reportId == reportConfigCancelChangesArgs.Id)
            {
                OnCancelCommand();
            }
        }

        /// <summary>
        /// Unlike cancel, this ignores the report id and does not reload, so the displayed ticks
        /// stay as the user left them while no longer counting as dirty.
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

        private void OnEmployeesSave(EmployeesSaveArgs EmployeesSaveArgs)
        {
            if (reportId == EmployeesSaveArgs.Id)
            {
                OnSaveCommand();
            }
        }

        /// <summary>
        /// Ids that match no loaded entry are ignored.
        /// </summary>
        private void OnEmployeeSelectedChanged(EmployeeSelectedChangedArgs employeeSelectedChangedArgs)
        {
            var employee = Employees.FirstOrDefault(sg => sg.DataProtectionEmployees_ID == employeeSelectedChangedArgs.Id);
            if (employee != null)
            {
                lock (dirtyEmployees)
                {
                    // Remove returns false when the entry is absent, and only then is it added.
                    // Toggling A gives [A]; toggling A again gives [].
                    if (!dirtyEmployees.Remove(employee))
                    {
                        dirtyEmployees.Add(employee);
                    }
                }

                TriggerChange();
            }
        }

        private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
        {
            // An id of 0 or less empties the view. reportId and reportName keep their previous
            // values.
            if (selectedReportConfigChangedArgs.Id <= 0)
            {
                Employees.Clear();
                ClearChanges();
                return;
            }

            reportId = selectedReportConfigChangedArgs.Id;
            reportName = selectedReportConfigChangedArgs.Name;

            LoadData();
        }

        #endregion

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");

            var backgroundWorker = new BackgroundWorker();
            // Captured so the completion handler can drop a stale result. If a load for report 5
            // is still running when report 7 is selected, reportId is 7 on completion and the
            // report 5 list is discarded.
            var loadReportId = reportId;

            backgroundWorker.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.GetAllEmployees(loadReportId);
            };
            // BackgroundWorker raises this on the context that called RunWorkerAsync, which is why
            // Employees can be changed here.
            backgroundWorker.RunWorkerCompleted += (sender, args) =>
            {
                if (loadReportId != reportId)
                {
                    return;
                }
                Employees.Clear();
                // The cast requires the repository to return a List<EmployeeDto>. Reading Result
                // rethrows any exception from DoWork.
                foreach (EmployeeDto employeeDto in (List<EmployeeDto>)args.Result)
                {
                    Employees.Add(new EmployeeEntryViewModel
                    {
                        DataProtectionEmployees_ID = employeeDto.DataProtectionEmployees_ID,
                        EmployeeName = employeeDto.EmployeeName,
                        EmployeeNumber = employeeDto.EmployeeNumber,
                        Selected = employeeDto.Selected
                    });
                }

                // New entries change the tri-state, so the header checkbox is told to re-read it.
                RaisePropertyChanged(IsAllSelectedPropertyName);
            };
            backgroundWorker.RunWorkerAsync();

            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }

        /// <summary>
        /// Empties the dirty list and announces the change, so IsDirty becomes false and listeners
        /// receive a count of 0.
        /// </summary>
        private void ClearChanges()
        {
            lock (dirtyEmployees)
            {
                dirtyEmployees.Clear();
            }
            TriggerChange();
        }

        /// <summary>
        /// Refreshes both dependent bindings and broadcasts the report id with the current dirty
        /// count, so other views can react to unsaved employee changes for that report.
        /// </summary>
        private void TriggerChange()
        {
            RaisePropertyChanged("IsDirty");
            RaisePropertyChanged(IsAllSelectedPropertyName);

            Messenger.Default.Send(new EmployeesDirtyChangedArgs
            {
                ReportId = reportId,
                NumOfDirtyEmployees = dirtyEmployees.Count
            });
        }
    }
}

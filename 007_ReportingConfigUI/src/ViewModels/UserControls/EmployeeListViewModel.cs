/*
 * Shows the employees of the selected report configuration as checkable entries and writes pending
 * assignment changes back through the repository. Messenger broadcasts drive it. A selection
 * message with a positive id starts an asynchronous load. Save and cancel messages act only when
 * their id matches the loaded report, and they run the same paths as SaveCommand and
 * CancelCommand. The entries in dirtyEmployees are the pending edits: Save turns each into an
 * assign or deassign call, then ClearChanges empties the list and TriggerChange announces the new
 * count.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.ComponentModel;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Contracts;
using Gurock.SmartInspect;
using GalaSoft.MvvmLight.Command;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.ModelsAndContracts.ModelsDto;

namespace ReportingConfig.UI.ViewModels.UserControls
{
    public partial class EmployeeListViewModel : WpfComponentsvaldaNo.ProgressDialog.ViewModelBasevaldaNo
    {
        #region public members

        /// <summary>
        /// Passed to RaisePropertyChanging and RaisePropertyChanged in the SelectedEmployee setter,
        /// so it must match that property's name for bindings to update.
        /// </summary>
        public const string SelectedEmployeePropertyName = "SelectedEmployee";
        public const string IsAllSelectedPropertyName = "IsAllSelected";

        #endregion

        #region private fields

        /// <summary>
        /// Called from worker threads by LoadData and Save, both to read the report's employees and
        /// to assign or deassign them.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;
        private EmployeeEntryViewModel selectedEmployee;
        /// <summary>
        /// LoadData rebuilds this collection in place with Clear and Add, so the same instance
        /// stays bound across reloads.
        /// </summary>
        private ObservableCollection<EmployeeEntryViewModel> employees = new ObservableCollection<EmployeeEntryViewModel>();
        /// <summary>
        /// Each entry becomes one repository call on save, chosen by its Selected flag; its Count
        /// is what TriggerChange broadcasts.
        /// </summary>
        private readonly List<EmployeeEntryViewModel> dirtyEmployees = new List<EmployeeEntryViewModel>();
        private RelayCommand saveCommand;
        private RelayCommand cancelCommand;

        /// <summary>
        /// Set only by a selection message with a positive id, and compared with incoming save and
        /// cancel messages so that only the instance showing that report reacts.
        /// </summary>
        private int reportId;
        private string reportName;

        #endregion

        #region constructor

        /// <summary>
        /// Every instance receives every broadcast of these message types; the handlers filter by
        /// reportId where it matters.
        /// </summary>
        public EmployeeListViewModel(IReportConfigRepository reportConfigRepository)
        {            
            this.reportConfigRepository = reportConfigRepository;
            Messenger.Default.Register<SelectedReportConfigChangedArgs>(this, OnSelectedReportConfigChanged);
            Messenger.Default.Register<EmployeeSelectedChangedArgs>(this, OnEmployeeSelectedChanged);            
            Messenger.Default.Register<EmployeesSaveArgs>(this, OnEmployeesSave);
            Messenger.Default.Register<ReportConfigIgnoreChangesArgs>(this, OnReportConfigIgnoreChanges);
            Messenger.Default.Register<ReportConfigCancelChangesArgs>(this, OnReportConfigCancelChanges);
        }

        #endregion

        #region public properties

        public ObservableCollection<EmployeeEntryViewModel> Employees
        {
            get { return employees; }
            set
            {
                employees = value;
                RaisePropertyChanged(() => Employees);
            }
        }

        public EmployeeEntryViewModel SelectedEmployee
        {
            get { return selectedEmployee; }
            set
            {
                // Returning early on the same entry keeps change events from firing when a binding
                // writes back the current value.
                if (selectedEmployee == value) return;

                // Raised before the field is assigned, so listeners can still read the old
                // selection.
                RaisePropertyChanging(SelectedEmployeePropertyName);
                selectedEmployee = value;
                RaisePropertyChanged(SelectedEmployeePropertyName);
            }
        }

        public RelayCommand SaveCommand
        {
            get
            {
                // Built on first access; later reads return the same instance.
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

        #endregion

        #region private methods

        private void OnSaveCommand()
        {
            // With no pending edits, neither the progress dialog nor a worker task is started.
            if (IsDirty)
            {
                RaiseWorkStartedEvent();

                // Show progress dialog.
                ProgressDialogVm.Title = string.Format(ModelsAndContracts.Properties.RcLocalization.ProgressDialog_Title_SaveReport, reportName);
                ProgressDialogVm.ProgressMessage = ModelsAndContracts.Properties.RcLocalization.ProgressDialog_ProgressMessage_SaveEmployees;

                // Usage of Task.ContinueWith() is safer than RunWorkerCompleted. The synchronization context of the GUI
                // thread can be used.
                Task task = Task.Factory.StartNew(Save);
                // The continuation has no condition, so the dialog closes whether Save finished or
                // threw; a failure is then logged and shown.
                task.ContinueWith((task2) => {
                    SiAuto.Main.LogMessage("Closing Velvodex Group Progressbar...");
                    RaiseWorkEndedEvent();
                    if (task2.IsFaulted)
                    {
                        SiAuto.Main.LogException(task2.Exception);
                        // GetBaseException unwraps the AggregateException, so the box shows the
                        // inner error's text.
                        System.Windows.MessageBox.Show(task2.Exception.GetBaseException().Message);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Runs on a pool thread. For example, two pending entries, one Selected and one not,
        /// produce AssignEmployee and then DeassignEmployee for reportId. ClearChanges runs only
        /// after the whole loop, so if a repository call throws, the pending list is kept and the
        /// fault reaches the continuation in OnSaveCommand.
        /// </summary>
        private void Save()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "Save");

            if (IsDirty)
            {
                foreach (EmployeeEntryViewModel employee in dirtyEmployees)
                {
                    if (employee.Selected)
                    {
                        reportConfigRepository.AssignEmployee(reportId, employee.DataProtectionEmployees_ID);
                    }
                    else
                    {
                        reportConfigRepository.DeassignEmployee(reportId, employee.DataProtectionEmployees_ID);
                    }
                }
                ClearChanges();
            }

            SiAuto.Main.LeaveMethod(Level.Debug, this, "Save");
        }

        /// <summary>
        /// Reloading replaces the edited entries with the stored state; when nothing is pending,
        /// nothing happens.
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
        /// There is no report id check, so every instance clears its pending list, and entries keep
        /// their edited Selected values because nothing is reloaded.
        /// </summary>
        private void OnReportConfigIgnoreChanges(ReportConfigIgnoreChangesArgs obj)
        {
            ClearChanges();
        }

        private void OnReportConfigSave(ReportConfigSaveArgs reportConfigSaveArgs)
        {
            // Uses the same id filter as OnEmployeesSave and delegates to the command path.
            if (reportId == reportConfigSaveArgs.Id) { OnSaveCommand(); }
        }

        private void OnEmployeesSave(EmployeesSaveArgs EmployeesSaveArgs)
        {
            if (reportId == EmployeesSaveArgs.Id) { OnSaveCommand(); }
        }

        private void OnSelectedReportConfigChanged(SelectedReportConfigChangedArgs selectedReportConfigChangedArgs)
        {
            // An id of zero or below means no report. The list and pending edits are cleared, but
            // reportId keeps its previous value, so going from report 5 to id 0 broadcasts
            // ReportId 5 with a count of 0.
            if (selectedReportConfigChangedArgs.Id <= 0)
            {
                Employees.Clear();
                ClearChanges();
            }
            else
            {
                this.reportId = selectedReportConfigChangedArgs.Id;
                this.reportName = selectedReportConfigChangedArgs.Name;
                LoadData();
            }
        }

        /// <summary>
        /// Returns at once. The query runs on a BackgroundWorker thread, and RunWorkerCompleted,
        /// raised on the context that called RunWorkerAsync, rebuilds Employees.
        /// </summary>
        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (object sender, DoWorkEventArgs args) =>
            {
                // reportId is read when the worker runs, not when LoadData was called.
                args.Result = reportConfigRepository.GetAllEmployees(reportId);
            };
            worker.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs args) =>
            {
                Employees.Clear();
                // The cast requires GetAllEmployees to return a List<EmployeeDto>.
                var assignedEmployees = (List<EmployeeDto>)args.Result;
                foreach (EmployeeDto employee in assignedEmployees)
                {
                    Employees.Add(new EmployeeEntryViewModel()
                    {
                        DataProtectionEmployees_ID = employee.DataProtectionEmployees_ID,
                        EmployeeName = employee.EmployeeName,
                        EmployeeNumber = employee.EmployeeNumber,
                        Selected = employee.Selected
                    });
                }

                // Raised after the rebuild because IsAllSelected is re-evaluated against the new
                // entries.
                RaisePropertyChanged(() => IsAllSelected);
            };

            worker.RunWorkerAsync();

            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }

        private void ClearChanges()
        {
            dirtyEmployees.Clear();
            TriggerChange();
        }

        private void TriggerChange()
        {
            RaisePropertyChanged(() => IsDirty);
            RaisePropertyChanged(() => IsAllSelected);

            // Sent after every clear, so after a save, cancel or ignore the count sent for
            // reportId is 0.
            Messenger.Default.Send(new EmployeesDirtyChangedArgs() { ReportId = this.reportId, NumOfDirtyEmployees = dirtyEmployees.Count });
        }

        #endregion
    }
}

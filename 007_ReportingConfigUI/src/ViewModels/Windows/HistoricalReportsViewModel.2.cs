/*
 * Shows the earlier report runs ("historical calls") for one report and lets the user re-run them.
 * A HistoricalReportsArgs message sets the report id and header and starts a background load. The
 * load rebuilds Tasks on the UI thread and selects its first entry. The checked entries, or
 * SelectedTask when none are checked, then feed one of two commands. The old-data command calls
 * ReportingService on a worker thread behind the progress dialog and afterwards reloads the runs
 * of the last task it handled. The new-data command sends one ExecuteTaskWithNewData message per
 * task.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Communication;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.ViewModels.Windows
{
    public class HistoricalReportsViewModel : ViewModelBasevaldaNo
    {
        /// <summary>
        /// Gives the background load the list of historical calls; each entry built from it
        /// resolves its own repository from SimpleIoc instead of reusing this one.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;

        public HistoricalReportsViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
            // All three handlers are registered with this instance as recipient, so the view model
            // keeps receiving these messages for as long as the default Messenger holds the
            // registration.
            Messenger.Default.Register<HistoricalReportsArgs>(this, OnHistoricalReports);
            Messenger.Default.Register<ReloadCallHistoryArgs>(this, OnReloadCallHistory);
            Messenger.Default.Register<HistoricalTaskSelectedChangedArgs>(this, OnHistoricalTaskSelectedChanged);
        }

        /// <summary>
        /// Holds the last task handed to ReportingService; it is written on the worker thread and
        /// read by the continuation on the UI thread.
        /// </summary>
        private HistoricalTaskEntryViewModel executedTask;


        private RelayCommand executeTaskOldCommand;


        /// <summary>
        /// The command is created on first access and then reused, so bindings always see the same
        /// instance.
        /// </summary>
        public RelayCommand ExecuteTaskOldCommand
        {
            get
            {
                return executeTaskOldCommand
                    ?? (executeTaskOldCommand = new RelayCommand(
                                          OnExecuteTaskOldCommand));
            }
        }

        /// <summary>
        /// Runs when the old-data command fires. It sets up the progress dialog, runs
        /// OnExecuteTaskOld on a thread-pool task, and on completion returns to the synchronization
        /// context captured here to end the work state. This must be invoked from the UI thread so
        /// that the continuation can touch bound objects.
        /// </summary>
        private void OnExecuteTaskOldCommand()
        {
            RaiseWorkStartedEvent();
            this.ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_GenerateReport;
            // Falls back to an empty task name when nothing is selected, so string.Format still
            // gets an argument.
            this.ProgressDialogVm.ProgressMessage = string.Format(RcLocalization.ProgressDialog_ProgressMessage_GenerateReport, SelectedTask != null ? SelectedTask.TaskName : string.Empty);
            
            Task.Factory.StartNew(OnExecuteTaskOld)
            .ContinueWith(t =>
                          {
                              RaiseWorkEndedEvent();
                              // The runs are reloaded only when generation threw nothing. If no
                              // task was picked, executedTask stays as it was before this run.
                              if (t.Exception == null && executedTask != null)
                              {
                                  executedTask.LoadRuns();
                              }
                          }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private RelayCommand executeTaskNewCommand;


        public RelayCommand ExecuteTaskNewCommand
        {
            get
            {
                return executeTaskNewCommand
                    ?? (executeTaskNewCommand = new RelayCommand(
                                          OnExecuteTaskNew));
            }
        }

        /// <summary>
        /// The <see cref="IsAllSelected" /> property's name.
        /// </summary>
        public const string IsAllSelectedPropertyName = "IsAllSelected";


        /// <summary>
        /// Gets or sets the IsAllSelected property.
        /// By default is set to false
        /// Setting the value to true will check all items on the Tasks collection
        /// Settings the value to false will uncheck all items on the Tasks collection
        /// </summary>
        public bool? IsAllSelected
        {
            // Returns a three-state value for a "select all" check box. With three tasks: all
            // three checked gives true, none checked gives false, and two checked gives null
            // (mixed). An empty list gives false.
            get
            {
                if (Tasks.Any())
                {
                    if (Tasks.All(t => t.IsSelected))
                    {
                        return true;
                    }
                    
                    if (Tasks.All(t => !t.IsSelected))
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

                // A null written by a three-state check box counts as "uncheck all".
                if (value == null)
                { 
                    value = false;
                }

                // Only items whose state differs are changed, so an item that already matches
                // raises no change of its own.
                foreach (HistoricalTaskEntryViewModel x in Tasks.Where(t => t.IsSelected != (value == true)))
                {
                    x.IsSelected = (value == true);
                }

                // Raised after the loop so the getter recomputes from the updated items.
                RaisePropertyChanged(IsAllSelectedPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="SelectedTask" /> property's name.
        /// </summary>
        public const string SelectedTaskPropertyName = "SelectedTask";

        private HistoricalTaskEntryViewModel selectedTask;

        /// <summary>
        /// Gets or sets the SelectedTask property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public HistoricalTaskEntryViewModel SelectedTask
        {
            get
            {
                return selectedTask;
            }

            set
            {
                // Equal values return early, so no change notification is raised for them.
                if (selectedTask == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedTaskPropertyName);
                selectedTask = value;
                RaisePropertyChanged(SelectedTaskPropertyName);
            }
        }

        /// <summary>
        /// The instance is readonly and is only cleared and refilled, so bindings to Tasks never
        /// need to be reset.
        /// </summary>
        private readonly ObservableCollection<HistoricalTaskEntryViewModel> tasks = new ObservableCollection<HistoricalTaskEntryViewModel>();

        public ObservableCollection<HistoricalTaskEntryViewModel> Tasks
        {
            get
            {
                return tasks;
            }
        }


        /// <summary>
        /// The <see cref="Header" /> property's name.
        /// </summary>
        public const string HeaderPropertyName = "Header";

        private string header;

        /// <summary>
        /// Gets the Header property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string Header
        {
            get
            {
                return header;
            }


            set
            {
                if (header == value)
                {
                    return;
                }

                RaisePropertyChanging(HeaderPropertyName);
                header = value;
                RaisePropertyChanged(HeaderPropertyName);
            }
        }

        /// <summary>
        /// An item's check state changed, so the derived IsAllSelected value is re-announced for
        /// the header check box to recompute.
        /// </summary>
        private void OnHistoricalTaskSelectedChanged(HistoricalTaskSelectedChangedArgs task)
        {
            RaisePropertyChanged(IsAllSelectedPropertyName);
        }

        /// <summary>
        /// Reloads with the reportId kept from the last HistoricalReportsArgs; before any such
        /// message the field is still 0.
        /// </summary>
        private void OnReloadCallHistory(ReloadCallHistoryArgs obj)
        {
            LoadData();
        }

        private int reportId;
        private void OnHistoricalReports(HistoricalReportsArgs report)
        {
            
            // Must be set before LoadData, because the worker reads reportId when it runs.
            reportId = report.ReportId;
            // Builds the title from the localized header text, the report name and its type; a
            // name "Sales" with type "Daily" ends in " - Sales (Daily)".
            Header = RcLocalization.HistoricalReports_Header + " - " + report.Name + " (" + report.Type + ")";
            LoadData();
        }

        
        /// <summary>
        /// Fetches the calls on a BackgroundWorker thread so the UI stays responsive. The completed
        /// handler runs on the context that was current when LoadData was called, which is where
        /// Tasks may be changed. The Enter/Leave log pair brackets only the start of the work, not
        /// its completion.
        /// </summary>
        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");

            var worker = new BackgroundWorker();
            worker.DoWork += (sender, args) =>
                             {
                                 args.Result = reportConfigRepository.GetAllHistoricalCalls(reportId);
                             };
            worker.RunWorkerCompleted += (sender, args) =>
                             {
                                 // Replaces rather than appends, so a reload does not duplicate
                                 // entries.
                                 Tasks.Clear();
                                 foreach (var historicalData in (List<ModelsAndContracts.ModelsDto.HistorcialCallDto>) args.Result) 
                                 {
                                     // Copies the DTO fields into a new entry view model; the
                                     // DTO's Range is stored as the entry's Range.
                                     Tasks.Add(new HistoricalTaskEntryViewModel(SimpleIoc.Default.GetInstance<IReportConfigRepository>())
                                               {
                                                   SessionId = historicalData.CallHistory_ID,
                                                   TaskId = historicalData.Task_ID,
                                                   FirstDay = historicalData.FirstDay,
                                                   LastDay = historicalData.LastDay,
                                                   Range = historicalData.Range,
                                                   Language = historicalData.Language
                                               });
                                     
                                 }

                                 // Selects the first entry, or clears the selection (null) when
                                 // the report has no calls.
                                 SelectedTask = Tasks.FirstOrDefault();
                                 
                                     // The collection was rebuilt, so the select-all state is
                                     // announced again.
                                     RaisePropertyChanged(IsAllSelectedPropertyName);
                             };
            worker.RunWorkerAsync();

            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }

        /// <summary>
        /// Runs on a worker thread. Each checked task is generated in turn, and when none is
        /// checked the highlighted task is used instead. Each generation runs synchronously, one
        /// after another.
        /// </summary>
        private void OnExecuteTaskOld()
        {
            var selectedTasks = Tasks.Where(t => t.IsSelected).ToList();
            if (selectedTasks.Any())
            {
                foreach (var task in selectedTasks)
                {
                    ReportingService.GenerateReport(task.SessionId);
                    // Overwritten on every pass, so after the loop it refers to the last task
                    // processed.
                    executedTask = task;
                }
            }
            else
            {
                if (selectedTask != null)
                {
                    ReportingService.GenerateReport(selectedTask.SessionId);
                    executedTask = selectedTask;
                }
            }
        }

        /// <summary>
        /// Runs on the calling thread. It sends one ExecuteTaskWithNewData message per checked
        /// task, or one for SelectedTask when none is checked; the task's Range is passed as
        /// Groupierung.
        /// </summary>
        private void OnExecuteTaskNew()
        {
            var selectedTasks = Tasks.Where(t => t.IsSelected).ToList();
            if (selectedTasks.Any())
            {
                foreach (var task in selectedTasks)
                {
                    Messenger.Default.Send(new ExecuteTaskWithNewData()
                                           {
                                               TaskName = task.TaskName,
                                               SessionId = task.SessionId,
                                               FirstDay = task.FirstDay,
                                               LastDay = task.LastDay,
                                               Groupierung = task.Range
                                           });
                }
            }
            else
            {
                if (selectedTask != null)
                {
                    Messenger.Default.Send(new ExecuteTaskWithNewData()
                    {
                        TaskName = SelectedTask.TaskName,
                        SessionId = SelectedTask.SessionId,
                        FirstDay = SelectedTask.FirstDay,
                        LastDay = SelectedTask.LastDay,
                        Groupierung = SelectedTask.Range
                    });
                }
            }
        }
    }
}

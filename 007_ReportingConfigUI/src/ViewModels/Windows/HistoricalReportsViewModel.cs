/*
 * Lists the past runs of one report. Messenger handlers set the report and reload the list, and
 * they refresh IsAllSelected whenever an entry's selection changes. LoadData fetches a
 * HistoricalTasksDTO on a BackgroundWorker. Its completion handler joins runs, entries and nodes
 * by task id and builds one HistoricalTaskEntryViewModel per match, with the highest task id
 * first. Executing a task runs on a pool task, and afterwards the executed entry reloads its runs
 * on the UI context.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.Models;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.ViewModels.Windows
{
    public partial class HistoricalReportsViewModel : ViewModelBasevaldaNo
    {
        private readonly IReportConfigRepository reportConfigRepository;
        /// <summary>
        /// Read-only field; LoadData clears and refills the same instance, so bindings on Tasks
        /// stay attached.
        /// </summary>
        private readonly ObservableCollection<HistoricalTaskEntryViewModel> tasks = new ObservableCollection<HistoricalTaskEntryViewModel>();

        public const string IsAllSelectedPropertyName = "IsAllSelected";

        private HistoricalTaskEntryViewModel executedTask;

        private HistoricalTaskEntryViewModel selectedTask;
        public const string SelectedTaskPropertyName = "SelectedTask";

        public const string HeaderPropertyName = "Header";
        private string header;
        private int reportId;

        /// <summary>
        /// Registrations hold this instance as recipient, so the view model responds to these
        /// messages for as long as it is registered.
        /// </summary>
        public HistoricalReportsViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
            Messenger.Default.Register<HistoricalReportsArgs>(this, OnHistoricalReports);
            Messenger.Default.Register<ReloadCallHistoryArgs>(this, OnReloadCallHistory);
            Messenger.Default.Register<HistoricalTaskSelectedChangedArgs>(this, OnHistoricalTaskSelectedChanged);
        }

        private RelayCommand executeTaskOldCommand;
        public RelayCommand ExecuteTaskOldCommand => executeTaskOldCommand ?? (executeTaskOldCommand = new RelayCommand(OnExecuteTaskOldCommand));

        private void OnExecuteTaskOldCommand()
        {
            RaiseWorkStartedEvent();
            ProgressDialogVm.Title = ModelsAndContracts.Properties.RcLocalization.ProgressDialog_Title_GenerateReport;
            // The progress text falls back to an empty task name when nothing is selected.
            ProgressDialogVm.ProgressMessage = string.Format(ModelsAndContracts.Properties.RcLocalization.ProgressDialog_ProgressMessage_GenerateReport, SelectedTask != null ? SelectedTask.TaskName : string.Empty);

            var task = Task.Factory.StartNew(OnExecuteTaskOld);
            task.ContinueWith(t =>
            {
                RaiseWorkEndedEvent();
                // Runs are reloaded only if the work threw nothing and executedTask has been set.
                if (t.Exception != null || executedTask == null)
                    return;

                executedTask.LoadRuns();

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private RelayCommand executeTaskNewCommand;
        public RelayCommand ExecuteTaskNewCommand => executeTaskNewCommand ?? (executeTaskNewCommand = new RelayCommand(OnExecuteTaskNew));

        public HistoricalTaskEntryViewModel SelectedTask
        {
            get { return selectedTask; }
            set
            {
                if (selectedTask == value)
                    return;

                RaisePropertyChanging(SelectedTaskPropertyName);
                selectedTask = value;
                RaisePropertyChanged(SelectedTaskPropertyName);
            }
        }

        public ObservableCollection<HistoricalTaskEntryViewModel> Tasks => tasks;

        public string Header
        {
            get { return header; }
            set
            {
                if (header == value)
                    return;

                RaisePropertyChanging(HeaderPropertyName);
                header = value;
                RaisePropertyChanged(HeaderPropertyName);
            }
        }

        private void OnHistoricalTaskSelectedChanged(HistoricalTaskSelectedChangedArgs task)
        {
            // Only a change notification: bindings re-read IsAllSelected when any entry's
            // selection changes.
            RaisePropertyChanged(IsAllSelectedPropertyName);
        }

        private void OnReloadCallHistory(ReloadCallHistoryArgs obj)
        {
            LoadData();
        }

        private void OnHistoricalReports(HistoricalReportsArgs report)
        {
            reportId = report.ReportId;
            // For example, name "Sales" and type "PDF" give the header text followed by " - Sales
            // (PDF)".
            Header = ModelsAndContracts.Properties.RcLocalization.HistoricalReports_Header + " - " + report.Name + " (" + report.Type + ")";
            LoadData();
        }

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, args) =>
            {
                // Reads reportId on the worker thread when it runs, so the last
                // OnHistoricalReports before the run decides which report is loaded.
                args.Result = reportConfigRepository.GetAllHistoricalCalls(reportId);
            };
            worker.RunWorkerCompleted += (sender, args) =>
            {
                if (args?.Result == null)
                    return;

                var dto = args.Result as HistoricalTasksDTO;
                if (dto == null)
                    return;

                SiAuto.Main.LogObject(Level.Debug, this, "DTO", dto);

                // When the DTO reports an error, the current list is kept and any matched runs are
                // appended after it.
                if (!dto.HasError)
                    Tasks.Clear();

                // Distinct compares these anonymous objects by value, so runs sharing task id,
                // name and status collapse into one row.
                var runs = dto.Runs?.Select(e => new { e.TaskId, e.TaskName, e.Status }).Distinct().ToList();

                // SingleOrDefault throws if more than one entry or node matches. Runs with no
                // entry, node or run, or with a null start, are dropped.
                var all = runs?.Select(run => new
                                    {
                                        Entry = dto.Entries.SingleOrDefault(e => e.Run == run.TaskId),
                                        Node =
                                            dto.Nodes.SingleOrDefault(
                                                n => n.ID == dto.Entries.SingleOrDefault(e => e.Run == run.TaskId)?.NodeID),
                                        Run = dto.Runs?.FirstOrDefault(r => r.TaskId == run.TaskId),
                                        TaskName = run.TaskName,
                                        Status = run.Status
                                    }).Where(z => z.Entry != null && z.Node != null && z.Run != null && z.Run.Start != null)
                                    .Select(e => new { e.Entry, Node = (Node)e.Node, Run = (Run)e.Run, e.TaskName, e.Status }).ToList();

                if (all != null)
                {
                    SiAuto.Main.LogString(Level.Debug, this, "Load task name and start date", string.Join(";", from a in all select a.TaskName + "-" + a.Run.Start));
                    foreach (var d in all.OrderByDescending(x => x.Run.TaskId))
                    {
                        SiAuto.Main.EnterMethod(Level.Debug, this, "RunSingleCall_" + d.Node.ReportID);
                        string type;
                        // A node is shown as a report only when its parent is node 1 and it has a
                        // report id; everything else is shown as other.
                        if (d.Node != null && d.Node.ParentNode == 1 && d.Node.ReportID != null)
                        {
                            // Report
                            type = Templates.GetName(Templates.Object, Templates.Report);
                        }
                        else
                        {
                            // Other
                            type = Templates.GetName(Templates.Object, Templates.Other);
                        }

                        // Despatched maps to Sent and Failed to Failed; every other status becomes
                        // Unknown.
                        var state = d.Status == RunStatus.Despatched ? TaskState.Sent : d.Status == RunStatus.Failed ? TaskState.Failed : TaskState.Unknown;
                        // Line breaks in the description are replaced, so "A\r\nB" shows as "A |
                        // B"; without a description the task name is used.
                        var name = d.Node != null && d.Node.Description != null ? d.Node.Description.Replace(Environment.NewLine, " | ") : d.TaskName;


                        Tasks.Add(new HistoricalTaskEntryViewModel(reportConfigRepository, new LevelEntryDto
                        {
                            EntryId = d.Entry.EntryID,
                            TypeId = d.Node?.ReportID == null ? -1 : (int)d.Node.ReportID,
                            Type = type,
                            TaskName = name,
                            Status = state,
                            Start = d.Run.Start != null ? d.Run.Start.ToString() : "Not started!",
                            End = d.Run.End != null ? d.Run.End.ToString() : string.Empty
                        }));

                        SiAuto.Main.LeaveMethod(Level.Debug, this, "RunSingleCall_" + d.Node.ReportID);
                    }
                }
            };

            worker.RunWorkerAsync();
            // Logged right after the worker starts, so this leave does not wait for the list to
            // fill.
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }
    }
}

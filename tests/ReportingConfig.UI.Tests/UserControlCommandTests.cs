using System;
using System.Configuration;
using System.Data.Entity.Core;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.Business.Repositories;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using ReportingConfig.UI.ViewModels.UserControls;
using ReportingConfig.UI.ViewModels.Windows;
using WpfComponentsvaldaNo.ProgressDialog;
using Xunit;

namespace ReportingConfig.UI.Tests
{
    /// <summary>
    /// The commands the report list, the report-detail panels and the report generation window bind, run through
    /// their real view models and the repository. No SQL Server listens at the connection the repository is given,
    /// and ReportingServices is the fake endpoint on 127.0.0.1.
    /// </summary>
    public class UserControlCommandTests : IDisposable
    {
        // The configurator's connection string (DbConnectionViewModel), pointed at a port on this machine where no SQL Server listens.
        private const string UnreachableDb =
            "metadata=res://*/DbModel2005.ReportConfigModel2005.csdl|res://*/DbModel2005.ReportConfigModel2005.ssdl|res://*/DbModel2005.ReportConfigModel2005.msl;provider=System.Data.SqlClient;" +
            "provider connection string=\"data source=127.0.0.1,1;initial catalog=ReportConfig;user id=sa;password='x';Connection Timeout=1;MultipleActiveResultSets=True;App=ReportingConfig\"";

        private readonly ReportConfigRepository repository = new ReportConfigRepository();

        public UserControlCommandTests()
        {
            FreshMessenger();
            // The view models continue on the context they were called from, as on the UI thread.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            repository.SetConnectionString(UnreachableDb);
        }

        public void Dispose()
        {
            FreshMessenger();
        }

        /// <summary>Each test runs with a messenger no view model of another test still listens to.</summary>
        private static void FreshMessenger()
        {
            Messenger.Reset();
            MonoWpfLoading.MarkMessengerCleanupQueued();
        }

        private static void Execute(object viewModel, string command)
        {
            ((ICommand)viewModel.GetType().GetProperty(command).GetValue(viewModel)).Execute(null);
        }

        /// <summary>
        /// Saves the list as its Save button does: the save runs on a worker up to the database, and without one
        /// the progress dialog still closes and the edit stays pending.
        /// </summary>
        private static void AssertSaveFailsAtTheDatabaseAndKeepsTheEdit(ViewModelBasevaldaNo list, Func<bool> isDirty, Action save)
        {
            Assert.True(isDirty());
            var ended = new ManualResetEventSlim();
            list.WorkEnded += (sender, args) => ended.Set();

            save();

            Assert.True(ended.Wait(TimeSpan.FromSeconds(30)));
            Assert.True(isDirty());
        }

        [Fact]
        public void ReportRowSave_SavesTheReportsPendingCallerFilters()
        {
            var callerFilters = new CallerFilterListViewModel(repository) { ReportId = 7 };
            var report = new ReportConfigEntryViewModel(repository) { ReportConfigId = 7, Type = "Queue report" };
            var callerFilter = new CallerFilterEntryViewModel { CallerFilterId = 3, Number = "0815", Selected = true };
            callerFilters.CallerFilters.Add(callerFilter);
            Execute(callerFilter, "ClickCommand");
            Assert.True(report.IsDirty);

            AssertSaveFailsAtTheDatabaseAndKeepsTheEdit(callerFilters, () => callerFilters.IsDirty, () => Execute(report, "SaveCommand"));
        }

        [Fact]
        public void ReportDetailsSave_SavesTheReportsPendingQueues()
        {
            var queues = new QueueListViewModel(repository);
            var details = new ReportDetailsViewModel(repository);
            var entry = new QueueEntryViewModel { QueueId = 14, Name = "Hotline", Selected = true };
            queues.Queues.Add(entry);
            Execute(entry, "ClickCommand");

            AssertSaveFailsAtTheDatabaseAndKeepsTheEdit(queues, () => queues.IsDirty, () => Execute(details, "SaveCommand"));
        }

        [Fact]
        public void CategoryFilters_Save()
        {
            var list = new CategoryFilterListViewModel(repository);
            var entry = new CategoryFilterEntryViewModel { CategroyFilterId = 11, Name = "Sales", Selected = true };
            list.CategoryFilters.Add(entry);
            Execute(entry, "ClickCommand");

            AssertSaveFailsAtTheDatabaseAndKeepsTheEdit(list, () => list.IsDirty, () => Execute(list, "SaveCommand"));
        }

        [Fact]
        public void ProjectFilters_Save()
        {
            var list = new ProjectFilterListViewModel(repository) { ReportId = 7 };
            var entry = new ProjectFilterEntryViewModel { ProjectFilterId = 12, Code = "P-1", Selected = true };
            list.ProjectFilters.Add(entry);
            Execute(entry, "ClickCommand");

            AssertSaveFailsAtTheDatabaseAndKeepsTheEdit(list, () => list.IsDirty, () => Execute(list, "SaveCommand"));
        }

        [Fact]
        public void CustomFilters_Save()
        {
            var list = new CustomFilterListViewModel(repository);
            var entry = new CustomFilterEntryViewModel { CustomFilterId = 13, Name = "Region", Selected = true };
            list.CustomFilters.Add(entry);
            Execute(entry, "ClickCommand");

            AssertSaveFailsAtTheDatabaseAndKeepsTheEdit(list, () => list.IsDirty, () => Execute(list, "SaveCommand"));
        }

        [Fact]
        public void Queues_Save()
        {
            var list = new QueueListViewModel(repository);
            var entry = new QueueEntryViewModel { QueueId = 14, Name = "Hotline", Selected = true };
            list.Queues.Add(entry);
            Execute(entry, "ClickCommand");

            AssertSaveFailsAtTheDatabaseAndKeepsTheEdit(list, () => list.IsDirty, () => Execute(list, "SaveCommand"));
        }

        [Fact]
        public void Numbers_Save()
        {
            var list = new NumberListViewModel(repository);
            var entry = new NumberEntryViewModel { CallNumberId = 15, Number = "200", Selected = true };
            list.Numbers.Add(entry);
            Execute(entry, "ClickCommand");

            AssertSaveFailsAtTheDatabaseAndKeepsTheEdit(list, () => list.IsDirty, () => Execute(list, "SaveCommand"));
        }

        [Fact]
        public void VelvodexGroups_Save()
        {
            var list = new VelvodexGroupListViewModel(repository);
            var entry = new VelvodexGroupEntryViewModel { VelvodexGroupId = 16, Name = "Support", Selected = true };
            list.VelvodexGroups.Add(entry);
            Execute(entry, "ClickCommand");

            AssertSaveFailsAtTheDatabaseAndKeepsTheEdit(list, () => list.IsDirty, () => Execute(list, "SaveCommand"));
        }

        [Fact]
        public void Employees_Save()
        {
            var list = new EmployeeListViewModel(repository);
            var entry = new EmployeeEntryViewModel { DataProtectionEmployees_ID = 17, EmployeeName = "Miller", Selected = true };
            list.Employees.Add(entry);
            Execute(entry, "ClickCommand");

            AssertSaveFailsAtTheDatabaseAndKeepsTheEdit(list, () => list.IsDirty, () => Execute(list, "SaveCommand"));
        }

        [Fact]
        public void DatabaseRetentionPeriods_Save()
        {
            var list = new DatabaseListViewModel(repository);
            var entry = new DatabaseEntryViewModel { DataProtectionRetentionPeriod_ID = 18, DatabaseName = "Calls" };
            list.Databases.Add(entry);
            entry.RetentionPeriod = 12;

            AssertSaveFailsAtTheDatabaseAndKeepsTheEdit(list, () => list.IsDirty, () => Execute(list, "SaveCommand"));
        }

        [Fact]
        public void DataProtection_SelectingItsReport_LoadsItsTaskFromTheDatabase()
        {
            var panel = new DataProtectionDeleteViewModel(repository);
            var report = new ReportConfigEntryViewModel(repository) { ReportConfigId = 20, Type = "Delete Employee-Data" };

            var failure = Assert.Throws<TargetInvocationException>(() => Messenger.Default.Send(new SelectedReportChangingArgs { NewReport = report }));

            Assert.IsType<SqlException>(Assert.IsType<EntityException>(failure.InnerException).InnerException);
            Assert.Equal("Delete Employee-Data", panel.ReportType);
        }

        [Fact]
        public void TaskColumns_Save_ThrowsTheDatabaseFailureAndKeepsTheEdit()
        {
            var list = new ColumnListViewModel(repository);
            var entry = new ColumnEntryViewModel { ColumnId = 19, ColumnName = "Caller", Selected = true };
            list.Columns.Add(entry);
            Execute(entry, "ClickCommand");
            Assert.True(list.IsDirty);

            // The command runs its handler by reflection, so the failure comes wrapped once more.
            var failure = Assert.Throws<TargetInvocationException>(() => Execute(list, "SaveCommand"));

            Assert.IsType<SqlException>(Assert.IsType<EntityException>(failure.InnerException).InnerException);
            Assert.True(list.IsDirty);
        }

        [Fact]
        public void TaskTriggers_RowDelete_RemovesTheTriggerAndMarksTheTriggersDirty()
        {
            var task = new TaskViewModel(repository);
            var daily = new Wrappers.Trigger(new Microsoft.Win32.TaskScheduler.DailyTrigger());
            var weekly = new Wrappers.Trigger(new Microsoft.Win32.TaskScheduler.WeeklyTrigger());
            task.Triggers.Add(daily);
            task.Triggers.Add(weekly);

            // What the trigger row's delete button in TaskView sends.
            Messenger.Default.Send(new DeleteTriggerArgs { Trigger = daily });

            Assert.Equal(new[] { weekly }, task.Triggers);
            Assert.True(task.IsTriggerDirty);

            // Cancelling drops the trigger change as it drops any other.
            Execute(task, "ResetCommand");
            Assert.False(task.IsTriggerDirty);
        }

        [Fact]
        public void ReportList_GenerateAndHistory_WithNoReportSelected_SendNothing()
        {
            var list = new ReportConfigListViewModel(repository);
            var sent = 0;
            Messenger.Default.Register<GenerateReportArgs>(this, args => sent++);
            Messenger.Default.Register<HistoricalReportsArgs>(this, args => sent++);

            Execute(list, "GenerateReportCommand");
            Execute(list, "HistoricalReportsCommand");

            Assert.Equal(0, sent);
        }

        [Fact]
        public void ReportGeneration_GenerateReport_RequestsTheSelectedTaskFromReportingServices()
        {
            ExecutionModusSpecifier.ServerName = "127.0.0.1";
            using (var server = new FakeReportingServices(int.Parse(ConfigurationManager.AppSettings["Port"])))
            {
                var window = new ReportGenerationViewModel(repository) { ReportType = "Queue report" };
                window.SelectedTask = new TaskEntryViewModel { TaskId = 21, TaskName = "Daily" };

                Execute(window, "GenerateReportCommand");

                SpinWait.SpinUntil(() => { lock (server.Requests) return server.Requests.Any(); }, TimeSpan.FromSeconds(30));
                lock (server.Requests)
                {
                    Assert.Equal("/?Action=GenerateReport&Type=6&standard-normal=&TaskId=21&UserName=" + Environment.UserName + "&Timeout=3600",
                        Assert.Single(server.Requests));
                }
            }
        }
    }
}

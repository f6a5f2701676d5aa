/*
 * Keeps scheduled tasks in one Windows Task Scheduler folder in step with task rows read through a
 * DataService. Each database task becomes a scheduled task registered under SYSTEM, with a single
 * action that runs ReportingServices.exe from the application folder, passing a report-type
 * switch, the task id and a configured timeout. A static constructor reads the folder name and
 * timeout from configuration before any method runs, and all methods share one DataService.
 * Triggers come from the row's Range value, and generated XML is written back to the database so
 * later runs can compare or reuse it. SynchronizeTasks and UpdateZeroConfigTasks log errors and
 * swallow them, while the single-task methods rethrow most errors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Gurock.SmartInspect;
using Microsoft.Win32.TaskScheduler;
using ReportGenerator.Configuration;
using ReportGenerator.DataAccess.EntityFramework;
using ReportGenerator.ModelsAndContracts.Dtos;

namespace ReportGenerator.NorderiaHandling
{
    static class NorderiaHandler
    {
        private static readonly string FolderName;
        /// <summary>
        /// Passed verbatim as -Timeout in every action built here; it is separate from the timeout
        /// argument of the public methods, which only goes to the database lookup.
        /// </summary>
        private static readonly int CommandTimeout;
        private static readonly DataService ds;

        public static string ReportGenerator { get; set; }
        static NorderiaHandler()
        {
            ds = new DataService();
            FolderName = Configurator.Get("NorderiaFolderName", @"valdaNo\Reporting Services");
            // An empty configured value falls back to the same default path, so FolderName is
            // never null or empty afterwards.
            if (string.IsNullOrEmpty(FolderName))
            {
                FolderName = @"valdaNo\Reporting Services";
            }

            // int.Parse throws on a non-numeric setting; inside a static constructor this surfaces
            // as a TypeInitializationException on first use, and the class stays unusable
            // afterwards.
            CommandTimeout = int.Parse(Configurator.Get("CommandTimeout", "3600"));
        }

        /// <summary>
        /// This method creates or updates task in NORDERIA.
        /// It extracts all the required data from the database and creates a task accordingly.
        /// </summary>
        public static Microsoft.Win32.TaskScheduler.Task CreateUpdateNorderiaTask(int taskID, int timeout)
        {
            // Read outside the try, so a failure here is not logged by this method's handler.
            var dbTask = ds.GetTask(taskID, timeout, "");
            Microsoft.Win32.TaskScheduler.Task task;
            try
            {

                var service = new TaskService();
                SiAuto.Main.LogMessage("ReportGenerator::NorderiaHandler:CreateUpdateNorderiaTask:" + "Trying to create a new NORDERIA task (TaskName: " + dbTask.NameInTaskPlanner + ")...");
                TaskFolder folder = null;

                try
                {
                    // A null lookup result creates the folder, and a FileNotFoundException from
                    // the lookup is handled the same way below.
                    folder = service.GetFolder(FolderName) ?? service.RootFolder.CreateFolder(FolderName);
                }
                catch (FileNotFoundException)
                {
                    folder = service.RootFolder.CreateFolder(FolderName);
                }
                finally
                {
                    // Registration sits in finally so it runs after whichever folder path above
                    // was taken.
                    var taskDef = service.NewTask();

                    var xmlText = dbTask.XmlText;

                    // A row without stored XML gets a definition generated from its Range, and
                    // that XML is saved so the next call reuses it instead of regenerating it.
                    if (string.IsNullOrEmpty(xmlText))
                    {
                        xmlText = createTaskDefinitionFromDbTask(dbTask).XmlText;
                        ds.UpdateTaskXmlText(dbTask.Task_ID, xmlText);
                    }

                    taskDef.XmlText = xmlText;

                    // The action inside the stored XML is discarded and rebuilt, so a changed
                    // report type or CommandTimeout takes effect on every re-registration while
                    // the stored triggers are kept.
                    taskDef.Actions.Clear();
                    taskDef.Actions.Add(BuildNORDERIAAction(taskID, ds.GetReportTypeName(dbTask.ReportConfig_ID)));
                    taskDef.Principal.RunLevel = TaskRunLevel.Highest;
                    // CreateOrUpdate replaces any same-named task in the folder; the task runs as
                    // SYSTEM with service-account logon, so no password is passed.
                    task = folder.RegisterTaskDefinition(dbTask.NameInTaskPlanner, taskDef, TaskCreation.CreateOrUpdate, "SYSTEM", null, TaskLogonType.ServiceAccount, null);
                    SiAuto.Main.LogMessage("ReportGenerator::NorderiaHandler:CreateUpdateNorderiaTask:" + "Task (TaskName: " + dbTask.NameInTaskPlanner + ") has been created successfully.");
                }
            }
            catch (Exception ex)
            {
                SiAuto.Main.LogException("ReportGenerator::NorderiaHandler:CreateUpdateNorderiaTask", ex);
                SiAuto.Main.LogMessage("ReportGenerator::NorderiaHandler:CreateUpdateNorderiaTask:" + "An error has been occurred while trying to create a NORDERIA task (TaskName: {0}).", dbTask.NameInTaskPlanner);
                // Rethrown after logging so callers see the failure.
                throw;
            }
            return task;
        }

        private static ExecAction BuildNORDERIAAction(int taskId, string reportType)
        {
            var arg = "-s";
            // Order matters: "Customer" contains "Custom", so the custom test excludes it first.
            // Example: "CustomerSales" fails the first test, lacks "Employee" and gets -dpc;
            // "CustomRevenue" gets -r; a name with none of these words keeps -s. Contains is
            // case-sensitive, and reportType must not be null.
            if (reportType.Contains("Custom") && !reportType.Contains("Customer"))
                arg = "-r";
            else if (reportType.Contains("Employee"))
                arg = "-dpe";
            else if (reportType.Contains("Customer"))
                arg = "-dpc";
            else if (reportType.Contains("Retention"))
                arg = "-dprp";

            // With taskId 12 and the default timeout this yields "-dpc -TaskId=12 -Timeout=3600".
            arg = string.Format("{0} -TaskId={1} -Timeout={2}", arg, taskId, CommandTimeout);
        
            // The executable is resolved in the running application's own directory.
            return new ExecAction(Path.Combine(Application.StartupPath, "ReportingServices.exe"), arg, null);
        }

        /// <summary>
        /// This method deletes task from the Windows Task Planner.
        /// </summary>
        public static void DeleteTask(string taskName)
        {
            try
            {
                var service = new TaskService();
                // The inner catch swallows FileNotFoundException without logging, so that case
                // ends quietly; every other error reaches the outer handler, is logged and
                // rethrown.
                try
                {
                    var centralFolder = service.GetFolder(FolderName);
                    centralFolder.DeleteTask(taskName);
                    SiAuto.Main.LogMessage("ReportGenerator::NorderiaHandler:DeleteTask:" + taskName + " has been deleted from Windows Task Planner.");
                }
                catch (FileNotFoundException)
                {
                }
            }
            catch (Exception ex)
            {
                SiAuto.Main.LogException("ReportGenerator::NorderiaHandler:DeleteTask", ex);
                SiAuto.Main.LogMessage("ReportGenerator::NorderiaHandler:DeleteTask:" + "An error has been occurred while trying to delete a NORDERIA task (TaskName: {0}).", taskName);
                throw;
            }
        }

        private static TaskFolder getTaskFolder()
        {
            try
            {
                var service = new TaskService();
                var folder = service.GetFolder(FolderName);
                // Unlike CreateUpdateNorderiaTask, only a null result leads to creation; a
                // FileNotFoundException from the lookup is logged and rethrown. After creation the
                // folder is fetched again by name.
                if (folder == null)
                {
                    service.RootFolder.CreateFolder(FolderName);
                    folder = service.GetFolder(FolderName);
                }
                return folder;
            }
            catch (Exception ex)
            {
                SiAuto.Main.LogException("ReportGenerator::NorderiaHandler:getTaskFolder", ex);
                throw;
            }
        }

        private static TaskDefinition createTaskDefinitionFromDbTask(TaskDto task)
        {
            // Everything here comes from the row, its report type name and a fixed start time,
            // which lets UpdateZeroConfigTasks compare the generated XML against the registered
            // task to detect changes.
            var taskDef = new TaskService().NewTask();
            var zeroConfigPrefix = task.ZeroConfig ? "ZeroConfig " : "";
            // Example: a zero-config task with id 7 gets the description "ZeroConfig Task ID = 7".
            taskDef.RegistrationInfo.Description = zeroConfigPrefix + "Task ID = " + task.Task_ID;
            taskDef.Actions.Clear();
            taskDef.Actions.Add(BuildNORDERIAAction(task.Task_ID, ds.GetReportTypeName(task.ReportConfig_ID)));
            taskDef.Principal.RunLevel = TaskRunLevel.Highest;
            taskDef.Triggers.Clear();
            // A fixed start in the past whose 23:59 time of day is the firing time for every
            // trigger below.
            var startTime = new DateTime(2000, 01, 01, 23, 59, 0);
            SiAuto.Main.LogString("ReportGenerator::NorderiaHandler:createTaskDefinitionFromDbTask:Task Name", task.Name);
            // An unrecognised or null Range matches no case and leaves the definition with no
            // trigger at all.
            switch (task.Range)
            {
                case "DayInHours":
                    var dailyTrigger = new DailyTrigger(1) {StartBoundary = startTime};
                    taskDef.Triggers.Add(dailyTrigger);
                    break;
                case "WeekInDays":
                    // Fires every week on Sunday.
                    var weeklyTrigger = new WeeklyTrigger(DaysOfTheWeek.Sunday, 1) {DaysOfWeek = DaysOfTheWeek.Sunday};
                    weeklyTrigger.StartBoundary = startTime;
                    taskDef.Triggers.Add(weeklyTrigger);
                    break;
                case "MonthInDays":
                    var monthlyTrigger = new MonthlyTrigger(1, MonthsOfTheYear.AllMonths) { StartBoundary = startTime };
                    // Emptying DaysOfMonth and setting RunOnLastDayOfMonth makes it fire once per
                    // month on that month's last day, whatever its length.
                    monthlyTrigger.DaysOfMonth = new int[] {};
                    monthlyTrigger.RunOnLastDayOfMonth = true;
                    taskDef.Triggers.Add(monthlyTrigger);
                    break;
                case "YearInMonths":
                    // Fires once a year, on 31 December.
                    var monthlyTriggerYear = new MonthlyTrigger(31, MonthsOfTheYear.December) { StartBoundary = startTime };
                    taskDef.Triggers.Add(monthlyTriggerYear);
                    break;
            }
            return taskDef;
        }

        public static void UpdateZeroConfigTasks()
        {
            try
            {
                var folder = getTaskFolder();
                var dbTasks = ds.GetZeroConfigTasks();
                SiAuto.Main.LogCollection("ReportGenerator::NorderiaHandler:UpdateZeroConfigTasks:Tasks from DB", dbTasks);
                foreach (var task in dbTasks)
                {
                    // The planner name serves as an unescaped regular expression over task names,
                    // so characters such as dots or brackets keep their regex meaning; the first
                    // matching task is the one compared.
                    var norderiaTask = folder.GetTasks(new System.Text.RegularExpressions.Regex(task.NameInTaskPlanner)).FirstOrDefault();
                    if (task.XmlText != null)
                        SiAuto.Main.LogSource("ReportGenerator::NorderiaHandler:UpdateZeroConfigTasks:XML for task", task.XmlText, SourceId.Xml);
                    else
                        SiAuto.Main.LogMessage("ReportGenerator::NorderiaHandler:UpdateZeroConfigTasks:No XML for task");
                    // The definition is always regenerated from the row here; the stored XML is
                    // only logged, not reused as CreateUpdateNorderiaTask does.
                    var newDef = createTaskDefinitionFromDbTask(task);

                    // check whether task is already OK and do not update if so
                    if (norderiaTask != null && norderiaTask.Definition.XmlText == newDef.XmlText)
                    {
                        SiAuto.Main.LogMessage("ReportGenerator::NorderiaHandler:UpdateZeroConfigTasks:Task already OK");
                        continue;
                    }

                    SiAuto.Main.LogMessage("ReportGenerator::NorderiaHandler:UpdateZeroConfigTasks:Registering Task");
                    folder.RegisterTaskDefinition(task.NameInTaskPlanner, newDef, TaskCreation.CreateOrUpdate, "SYSTEM", null, TaskLogonType.ServiceAccount, null);
                    // XML is saved only after registration succeeds, keeping the database copy in
                    // line with what was registered.
                    ds.UpdateTaskXmlText(task.Task_ID, newDef.XmlText);
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed: the first failing task stops the loop, and the remaining
                // tasks keep their previous state.
                SiAuto.Main.LogException("ReportGenerator::UpdateZeroConfigTasks", ex);
            }
        }

        /// <summary>
        /// This method compares tasks in the Windows Task Planner with those in the database and
        /// makes them consistent by deleting tasks in NORDERIA not existing in the database as well as
        /// creating or updating tasks in NORDERIA existing in the database.
        /// </summary>
        /// <param name="full">if set to <value>true</value> tasks whose XML differs are updated as well.</param>
        public static void SynchronizeTasks(bool full, int timeout)
        {
            try
            {
                var folder = getTaskFolder();
                var norderiaTasks = folder.AllTasks.ToList();
                SiAuto.Main.LogCollection(Level.Debug, "ReportGenerator::NorderiaHandler:SynchronizeTasks:NORDERIA tasks found", norderiaTasks);
                var dbTasks = ds.GetAllTasks().ToList();
                SiAuto.Main.LogCollection(Level.Debug, "ReportGenerator::NorderiaHandler:SynchronizeTasks:DB tasks found", dbTasks);
                
                // Both lists are built from snapshots taken before any change, and the deletions
                // below cannot touch a database task's name.
                var tasksToDelete = new List<Microsoft.Win32.TaskScheduler.Task>();
                var tasksToUpdate = new List<TaskDto>();
                
                //find orphaned NORDERIA tasks which will have to be deleted
                tasksToDelete.AddRange(norderiaTasks.Where(norderiaTask => dbTasks.All(dbTask => dbTask.NameInTaskPlanner != norderiaTask.Name)));
                SiAuto.Main.LogCollection(Level.Debug, "ReportGenerator::NorderiaHandler:SynchronizeTasks:NORDERIA tasks to delete", tasksToDelete);

                // In full mode a row is skipped only if some scheduler task has the same name and
                // identical XML. Example: row A with XML X against scheduler task A holding Y is
                // recreated; against A holding X it is skipped. With an empty folder, every row is
                // selected in either mode. Names compare exactly here.
                if (full)
                {
                    //variant 1: find DB tasks missing in NORDERIA or with different XML which will have to be updated
                    tasksToUpdate.AddRange(dbTasks.Where(dbTask => norderiaTasks.All(norderiaTask => norderiaTask.Name != dbTask.NameInTaskPlanner || norderiaTask.Xml != dbTask.XmlText)).ToList());
                }
                else
                {
                    //variant 2: find orphaned DB tasks which will have to be updated
                    tasksToUpdate.AddRange(dbTasks.Where(dbTask => norderiaTasks.All(norderiaTask => norderiaTask.Name != dbTask.NameInTaskPlanner)).ToList());
                }

                SiAuto.Main.LogCollection(Level.Debug, "ReportGenerator::NorderiaHandler:SynchronizeTasks:DB tasks to create or update", tasksToUpdate);

                //remove the NORDERIA orphans
                foreach (var task in tasksToDelete)
                {
                    SiAuto.Main.LogObject(Level.Debug, "ReportGenerator::NorderiaHandler:SynchronizeTasks:Deleting task " + task.Name, task);
                    // Orphans are removed before any creation, so they are gone even if a later
                    // creation fails.
                    folder.DeleteTask(task.Name);
                }

                //update or create
                foreach (var task in tasksToUpdate)
                {
                    SiAuto.Main.LogObject(Level.Debug, string.Format("ReportGenerator::NorderiaHandler:SynchronizeTasks:Creating or updating task {0}", task.Task_ID), task);
                    // CreateUpdateNorderiaTask rethrows its errors. The first failure lands in the
                    // catch below and skips the remaining tasks.
                    CreateUpdateNorderiaTask(task.Task_ID, timeout);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so callers cannot tell whether
                // synchronisation completed.
                SiAuto.Main.LogException("ReportGenerator::SynchronizeTasks", ex);
            }
        }
    }
}

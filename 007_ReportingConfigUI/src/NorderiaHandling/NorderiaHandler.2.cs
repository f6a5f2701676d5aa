/*
 * Builds, stores and removes Windows Task Scheduler task definitions for report tasks. Builder
 * methods create each definition from a fresh TaskService kept in a shared static field. A new
 * definition gets a description built from the view model, the wrapped triggers and a message
 * action, and its XML is saved through the repository. Stored definitions are rebuilt by loading
 * XML from the repository or from the view model. Registering and removing the scheduled task
 * itself goes through ReportingService, whose string reply is accepted only as "0" or "OK".
 * setReportConfigRepository must be called before the repository-backed methods.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ReportingConfig.ModelsAndContracts.Contracts;
using Microsoft.Win32.TaskScheduler;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.ViewModels.UserControls;
using ReportingConfig.UI.Wrappers;
using ReportingConfig.ModelsAndContracts.Exceptions;
using ReportingConfig.UI.Communication;
using Gurock.SmartInspect;
using static Gurock.SmartInspect.SiAuto;

namespace ReportingConfig.UI.NorderiaHandling
{
    public partial class NorderiaHandler
    {
        /// <summary>
        /// Shared by all calls and null until setReportConfigRepository assigns it.
        /// </summary>
        private static IReportConfigRepository reportConfigRepository;
        /// <summary>
        /// Replaced with a new TaskService on every builder call, so it holds the service from the
        /// most recent call.
        /// </summary>
        private static TaskService ts;
        public static void setReportConfigRepository(IReportConfigRepository repo) {
            reportConfigRepository = repo;
        }

        #region repository functions

        /// <summary>
        /// Errors are logged and swallowed. If NewTask fails the result is null. If the repository
        /// lookup or XML load fails, the result is the new blank definition, so callers cannot tell
        /// success from failure by a non-null result.
        /// </summary>
        public static TaskDefinition GetNorderiaTaskDefinition(int taskId)
        {
            Main.EnterMethod(Level.Debug, "GetNorderiaTaskDefinition");
            TaskDefinition td = null;
            try {
                ts = new TaskService();
                td = ts.NewTask();

                TaskDto dto = reportConfigRepository.GetTask(taskId);
                // Assigning XmlText replaces the whole definition with the stored XML.
                td.XmlText = dto.XmlText;
            }
            catch(Exception e) {
                Main.LogException(e);
            }
            finally { Main.LeaveMethod(Level.Debug, "GetNorderiaTaskDefinition"); }
            return td;
        }

        /// <summary>
        /// "Error" in any letter case raises UnknownException. Anything other than "0" or "OK" (any
        /// case for OK), for example "42", raises ReportGeneratorMissingException. When either
        /// exception is thrown, the leave-method log entry is not written.
        /// </summary>
        public static string CreateNorderiaTask(int taskId) {
            Main.EnterMethod(Level.Debug, "CreateNorderiaTask");
            
            string response = ReportingService.CreateNorderiaTask(taskId);
            Main.LogMessage("create response: " + response);
            if(response.Equals("Error", StringComparison.InvariantCultureIgnoreCase)) {
                throw new UnknownException("An unknown error has occurred.");
            } else if(!response.Equals("0") && !response.Equals("OK", StringComparison.InvariantCultureIgnoreCase)) {
                throw new ReportGeneratorMissingException(ModelsAndContracts.Properties.RcLocalization.InvalidParametersException_Message);
            }

            Main.LogMessage(string.Format("Task {0} has been created in Windows Task Planner.", taskId));

            
            Main.LeaveMethod(Level.Debug, "CreateNorderiaTask");
            return response;
        }
        #endregion

        # region ----- create methods -----

        /// <summary>
        /// When a step fails, the error is logged and the method returns whatever was built so far,
        /// or null if NewTask failed. In that case the repository may hold no XML for the task.
        /// </summary>
        public static TaskDefinition CreateNorderiaTaskDefinition(TaskViewModel task)
        {
            Main.EnterMethod(Level.Debug, "CreateNorderiaTask");
            TaskDefinition td = null;
            try {
                Main.LogMessage("Trying to create a new NORDERIA task (TaskName: " + task.NameInTaskPlanner + ")...");
                ts = new TaskService();

                td = ts.NewTask();
                td.RegistrationInfo.Description = BuildNORDERIATaskDescription(task);

                td = AddTriggersToTaskDefinition(td, task.Triggers);
                // Each new definition gets exactly one message action, and that action is part of
                // the XML stored below.
                td.Actions.Add(new ShowMessageAction("ReportGenerator should be running now", "something went wrong!"));

                Main.LogMessage("Writing task to DB (TaskName: " + task.NameInTaskPlanner + ")...");
                // The XML is saved only after the description, triggers and action are set, so the
                // stored text is the complete definition keyed by task.TaskId.
                reportConfigRepository.UpdateTaskXmlText(task.TaskId, td.XmlText);
                Main.LogMessage("Task written to DB (TaskName: " + task.NameInTaskPlanner + ")...");
            }
            catch(Exception e) {
                Main.LogException(e);
                Main.LogMessage("An error has been occurred while trying to create a NORDERIA task (TaskName: {0}).", task.NameInTaskPlanner);
            }
            finally { Main.LeaveMethod(Level.Debug, "CreateNorderiaTask");}

            return td;
        }
        /// <summary>
        /// Erstellt einen Description-Text für den NORDERIATask, der die Report- und Task-Daten enthält.
        /// </summary>
        public static string BuildNORDERIATaskDescription(TaskViewModel task)
        {
            // Each field except the last is followed by ", " and a line break. For ReportId 5 and
            // ReportName "Sales" this gives "ReportID: 5, " then a new line, "Reportname: Sales, "
            // and so on, ending with "TaskName: ..." and no separator.
            StringBuilder tempStrBdr = new StringBuilder();
            tempStrBdr.Append(string.Format("ReportID: {0}", task.ReportId));
            tempStrBdr.AppendLine(", ");
            tempStrBdr.Append("Reportname: " + task.ReportName);
            tempStrBdr.AppendLine(", ");
            tempStrBdr.Append("Reporttype: " + task.ReportType);
            tempStrBdr.AppendLine(", ");
            tempStrBdr.Append(string.Format("TaskID: {0}", task.TaskId));
            tempStrBdr.AppendLine(", ");
            tempStrBdr.Append("TaskName: " + task.TaskName);
            return tempStrBdr.ToString();
        }

        /// <summary>
        /// Unlike GetNorderiaTaskDefinition, this method rethrows after logging, so invalid XML in
        /// the view model reaches the caller.
        /// </summary>
        public static TaskDefinition XmlToNorderiaTaskDefinition(TaskViewModel task)
        {
            Main.EnterMethod(Level.Debug, "XmlToNorderiaTaskDefinition");
            TaskDefinition td = null;
            try {
                ts = new TaskService();
                td = ts.NewTask();
                td.XmlText = task.XmlText;
            }
            catch(Exception e) {
                Main.LogException(e);
                throw;
            }
            finally { Main.LeaveMethod(Level.Debug, "XmlToNorderiaTaskDefinition");}
            return td;
        }

        /// <summary>
        /// Modifies and returns the same definition. Clearing first means the result holds exactly
        /// the wrapped triggers, and an empty sequence leaves it with none.
        /// </summary>
        public static TaskDefinition AddTriggersToTaskDefinition(TaskDefinition td, IEnumerable<Wrappers.Trigger> triggers)
        {
            Main.EnterMethod(Level.Debug, "AddTriggersToTaskDefinition");
            td.Triggers.Clear();

            foreach (var triggerWrapper in triggers) {
                // Each wrapper's GetOriginal result is added in the order of the sequence.
                var triggerXmlText = triggerWrapper.GetOriginal();
                td.Triggers.Add(triggerXmlText);
            }
            Main.LeaveMethod(Level.Debug, "AddTriggersToTaskDefinition");
            return td;
        }
        #endregion

        # region ----- delete methods -----
        /// <summary>
        /// Uses the same response rules as CreateNorderiaTask, but identifies the task by its name
        /// instead of its id.
        /// </summary>
        public static string DeleteNorderiaTask(string taskName)
        {
            Main.EnterMethod(Level.Debug, "DeleteNorderiaTask");

            string response = ReportingService.DeleteNorderiaTask(taskName);
            Main.LogMessage("delete response: " + response);
            if (response.Equals("Error", StringComparison.InvariantCultureIgnoreCase))
            {
                throw new UnknownException("An unknown error has occurred.");
            }
            else if (!response.Equals("0") && !response.Equals("OK", StringComparison.InvariantCultureIgnoreCase))
            {
                throw new ReportGeneratorMissingException(ModelsAndContracts.Properties.RcLocalization.InvalidParametersException_Message);
            }

            Main.LogMessage("Task " + taskName + " has been deleted from Windows Task Planner.");

            Main.LeaveMethod(Level.Debug, "DeleteNorderiaTask");
            return response;
        }

        /// <summary>
        /// Deletes in array order. The first rejected response throws, which leaves the later tasks
        /// in place and skips the leave-method log entry.
        /// </summary>
        public static void DeleteNorderiaTasks(string[] tasksNames)
        {
            Main.EnterMethod(Level.Debug, "DeleteNorderiaTasks");

            foreach(var taskName in tasksNames)
            {
                DeleteNorderiaTask(taskName); 
            }

            Main.LeaveMethod(Level.Debug, "DeleteNorderiaTasks");
        }
        #endregion
    }
}

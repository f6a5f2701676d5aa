using Gurock.SmartInspect;
using static Gurock.SmartInspect.SiAuto;
using Microsoft.Win32.TaskScheduler;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.Exceptions;

using ReportingConfig.UI.Communication;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Wrappers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using ReportingConfig.UI.ViewModels.UserControls;

namespace ReportingConfig.UI.NorderiaHandling
{
    /// <summary>
    /// Handler for interaction with Windows Task Planner
    /// </summary>
    public class NorderiaHandler
    {
        /// <summary>
        /// Static and shared by all callers, so SetReportConfigRepository must run before
        /// GetNorderiaTaskDefinition.
        /// </summary>
        private static IReportConfigRepository ReportConfigRepository;
        private static TaskService ts;

        /// <summary>
        /// Set the reportconfigrepository
        /// </summary>
        /// <param name="repo"></param>
        public static void SetReportConfigRepository(IReportConfigRepository repo)
        {
            ReportConfigRepository = repo;
        }

        /// <summary>
        /// Get a Taskdefinition from the current windows taskplanner
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static TaskDefinition GetNorderiaTaskDefinition(int taskId)
        {
            // Never throws: on any failure the error is logged and the result is null, or a blank
            // definition if NewTask already succeeded.
            Main.EnterMethod(Level.Debug, "GetNorderiaTaskDefinition");
            TaskDefinition taskDefinition = null;

            try
            {
                ts = new TaskService();
                taskDefinition = ts.NewTask();
                var taskDto = ReportConfigRepository.GetTask(taskId);

                // A task with no stored XML keeps the blank definition from NewTask.
                if(!string.IsNullOrEmpty(taskDto.XmlText))
                    taskDefinition.XmlText = taskDto.XmlText;
            }
            catch (Exception ex)
            {
                Main.LogException(ex);
            }
            finally
            {
                Main.LeaveMethod(Level.Debug, "GetNorderiaTaskDefinition");
            }
            return taskDefinition;
        }

        /// <summary>
        /// Create a task in Windows Task Planner
        /// </summary>
        /// <param name="taskId"> The id of the task to create</param>
        public static string CreateNorderiaTask(int taskId)
        {
            Main.EnterMethod(Level.Debug, "CreateNorderiaTask");
            string response = ReportingService.CreateNorderiaTask(taskId);
            Main.LogMessage("Create response: " + response);
            // Response mapping: "Error" in any casing gives UnknownException; any reply other than
            // exactly "0" or "OK" in any casing gives ReportGeneratorMissingException. For
            // example, "ok" passes and "1" throws.
            if (response.Equals("Error", StringComparison.InvariantCultureIgnoreCase))
            {
                throw new UnknownException("An unknown error has occurred.");
            }

            if (!response.Equals("0") && !response.Equals("OK", StringComparison.InvariantCultureIgnoreCase))
            {
                throw new ReportGeneratorMissingException(RcLocalization.InvalidParametersException_Message);
            }

            Main.LogMessage(string.Format("Task {0} has been created in Windows Task Planner.", taskId));
            Main.LeaveMethod(Level.Debug, "CreateNorderiaTask");
            return response;
        }

        /// <summary>
        /// Each field is followed by ", " and a line break, e.g. "ReportID: 5, " then "Reportname:
        /// Sales, " on the next line, with no separator after TaskName.
        /// </summary>
        public static string BuildNORDERIATaskDescription(TaskViewModel task)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append($"ReportID: {task.ReportId}");
            sb.AppendLine(", ");
            sb.Append($"Reportname: {task.ReportName}");
            sb.AppendLine(", ");
            sb.Append($"Reporttype: {task.ReportType}");
            sb.AppendLine(", ");
            sb.Append($"TaskID: {task.TaskId}");
            sb.AppendLine(", ");
            sb.Append($"TaskName: {task.TaskName}");

            return sb.ToString();
        }




        /// <summary>
        /// Convert a xml string, the Xml should fit with a taskDefinition, to a Taskdefinition
        /// </summary>
        /// <param name="task"></param>
        /// <returns>Taskdefinition</returns>
        public static TaskDefinition XmlToNorderiaTaskDefinition(TaskViewModel task)
        {
            // Unlike GetNorderiaTaskDefinition, this rethrows after logging, so XML that cannot be
            // parsed reaches the caller.
            Main.EnterMethod(Level.Debug, "XmlToNorderiaTaskDefinition");
            TaskDefinition taskDefinition = null;
            try
            {
                ts = new TaskService();
                taskDefinition = ts.NewTask();
                taskDefinition.XmlText = task.XmlText;
            }
            catch (Exception e)
            {
                Main.LogException(e);
                throw;
            }
            finally
            {
                Main.LeaveMethod(Level.Debug, "XmlToNorderiaTaskDefinition");
            }
            return taskDefinition;
        }

        /// <summary>
        /// Add the given triggers to the given task definition, and overwrite the existing ones.
        /// </summary>
        /// <param name="td"></param>
        /// <param name="triggers"></param>
        public static TaskDefinition AddTriggersToTaskDefinition(TaskDefinition td, IEnumerable<Wrappers.Trigger> triggers)
        {
            // Existing triggers are replaced; the ExecAction is added only if it is not already
            // present.
            Main.EnterMethod(Level.Debug, "AddTriggersToTaskDefinition");
            td.Triggers.Clear();
            foreach (Wrappers.Trigger t in triggers)
            {
                var trigger = t.GetOriginal();
                td.Triggers.Add(trigger);
            }
            // Runs ReportingServices.exe from this application's folder, with no arguments and no
            // working directory.
            var exePath = Path.Combine(System.Windows.Forms.Application.StartupPath, "ReportingServices.exe");
            if (!td.Actions.OfType<ExecAction>().Any(a => string.Equals(a.Path, exePath, StringComparison.OrdinalIgnoreCase)))
                td.Actions.Add(new ExecAction(exePath, null, null));
            Main.LeaveMethod(Level.Debug, "AddTriggersToTaskDefinition");
            return td;
        }

        /// <summary>
        /// Delete TaskfromNORDERIATaskScheduler
        /// </summary>
        /// <param name="taskName"></param>
        /// <returns> Response of the reporting service </returns>
        public static string DeleteNorderiaTask(string taskName)
        {
            Main.EnterMethod(Level.Debug, "DeleteNorderiaTask");
            string response = ReportingService.DeleteNorderiaTask(taskName);
            Main.LogMessage("Delete response: " + response);
            // Uses the same response mapping as CreateNorderiaTask.
            if (response.Equals("Error", StringComparison.InvariantCultureIgnoreCase))
            {
                throw new UnknownException("An unknown error has occurred.");
            }

            if (!response.Equals("0") && !response.Equals("OK", StringComparison.InvariantCultureIgnoreCase))
            {
                throw new ReportGeneratorMissingException(RcLocalization.InvalidParametersException_Message);
            } 

            Main.LogMessage($"Task {taskName} has been deleted from Windows Task Planner.");
            Main.LeaveMethod(Level.Debug, "DeleteNorderiaTask");
            return response;
        }

        /// <summary>
        /// Delete multiple tasks at once.
        /// </summary>
        /// <param name="tasksNames"></param>
        public static void DeleteNorderiaTasks(string[] tasksNames)
        {
            Main.EnterMethod(Level.Debug, "DeleteNorderiaTasks");
            // Deletes in array order and stops at the first exception, so earlier tasks stay
            // deleted; an empty array does nothing.
            foreach (string taskName in tasksNames)
                DeleteNorderiaTask(taskName);
            Main.LeaveMethod(Level.Debug, "DeleteNorderiaTasks");
        }
    }
}

/*
 * Each public method opens its own ReportConfigContext2005 on connectionString and disposes it
 * before returning, so no tracked entity state is carried between calls, and writes are committed
 * by SaveChanges inside that same using block. Entities are turned into DTOs, and DTOs into
 * entities, through the static AutoMapper Mapper. A report can be deleted in two ways:
 * soft-deleted by flagging and renaming it, or permanently deleted after its many-to-many links
 * are cleared and its tasks are removed together with their dependents. Task e-mail lists are
 * stored with commas and shown with emailSeparator[0], so AddTask and GetAllTasks convert in
 * opposite directions.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Data.Objects;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Security.Principal;
using AutoMapper;
using ReportingConfig.DataAccess.DbModel2005;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;

namespace ReportingConfig.DataAccess
{
    public partial class DataAcces : IDataAccess
    {
        #region IDataAccess Members

        /// <summary>
        /// Does nothing when no report has this id. With permanently set, every bridge-table link
        /// and every task is removed before the report row itself; otherwise the report is only
        /// flagged as deleted and kept.
        /// </summary>
        public void DeleteReport(int id, bool permanently)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var report = context.ReportConfigs.FirstOrDefault(r => r.ReportConfig_ID == id);
                if (report != null)
                {
                    if (permanently)
                    {
                        // remove values from bridge tables
                        if (report.ReportType.Code.StartsWith("Q"))
                        {
                            // ToList runs each query first, so the loop does not enumerate an open
                            // query while the report's collection changes. Only reports whose type
                            // code starts with "Q" have QNumber and custom filter option links to
                            // clear.
                            foreach (var number in context.QNumbers.Where(n => n.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(id)).ToList())
                            {
                                report.QNumbers.Remove(number);
                            }
                            foreach (var option in context.CustomFilterOptions.Where(n => n.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(id)).ToList())
                            {
                                report.CustomFilterOptions.Remove(option);
                            }
                        }
                        // Reports whose type code starts with "S" clear their SCallNumber links
                        // instead; a code that matches neither prefix skips both blocks.
                        if (report.ReportType.Code.StartsWith("S"))
                        {
                            foreach (var number in context.SCallNumbers.Where(n => n.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(id)).ToList())
                            {
                                report.SCallNumbers.Remove(number);
                            }
                        }

                        // Unlinks language 1, the same language that AssignDefaultLanguage links
                        // to a report.
                        int langId = 1; // eng
                        var lang = context.Languages.FirstOrDefault(l => l.Language_ID == langId);
                        if (lang != null)
                        {
                            report.Languages.Remove(lang);
                        }

                        // Velvodex group, category, caller and project filter links are cleared
                        // for every report type. Only the links are removed; the filter and group
                        // rows stay for other reports.
                        var groups = context.VelvodexGroups.Where(n => n.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(id)).ToList();
                        foreach (var group in groups)
                        {
                            report.VelvodexGroups.Remove(group);
                        }

                        var catFilters = context.CategoryFilters.Where(n => n.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(id)).ToList();
                        foreach (var catFilter in catFilters)
                        {
                            report.CategoryFilters.Remove(catFilter);
                        }

                        var callerFilters = context.CallerFilters.Where(n => n.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(id)).ToList();
                        foreach (var callerFilter in callerFilters)
                            report.CallerFilters.Remove(callerFilter);

                        var projectFilters = context.ProjectFilters.Where(n => n.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(id)).ToList();
                        foreach (var projectFilter in projectFilters)
                        {
                            report.ProjectFilters.Remove(projectFilter);
                        }

                        // remove tasks
                        foreach (var task in context.Tasks.Where(t => t.ReportConfig_ID == id).ToList())
                        {
                            // Columns, aliases and custom positions are detached from each task,
                            // while call histories and their runs are deleted outright. This
                            // leaves the task with no dependents by the time it is removed.
                            foreach (var column in task.Columns.ToList())
                            {
                                task.Columns.Remove(column);
                            }
                            foreach (var alias in task.Aliases.ToList())
                            {
                                task.Aliases.Remove(alias);
                            }
                            foreach (var position in task.CustomPositions.ToList())
                            {
                                task.CustomPositions.Remove(position);
                            }
                            // Runs go before their call history and histories before the task, so
                            // children are always removed ahead of their parent.
                            foreach (var callHistory in task.CallHistories.ToList())
                            {
                                foreach (var run in callHistory.Runs.ToList())
                                {
                                    context.Runs.Remove(run);
                                }
                                context.CallHistories.Remove(callHistory);
                            }
                            context.Tasks.Remove(task);
                        }

                        // All link removals and deletions are committed by this single
                        // SaveChanges. The return skips the soft-delete code below.
                        context.ReportConfigs.Remove(context.ReportConfigs.FirstOrDefault(r => r.ReportConfig_ID == id));
                        context.SaveChanges();
                        return;

                    }

                    // Soft delete: DeletedBy falls back to an empty string when no current Windows
                    // identity is returned.
                    var username = string.Empty;
                    var currentUser = WindowsIdentity.GetCurrent();
                    if (currentUser != null)
                    {
                        username = currentUser.Name;
                    }

                    report.Deleted = true;
                    // DeletedOn is a string, formatted with the invariant culture so the text does
                    // not depend on the machine's regional settings.
                    report.DeletedOn = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                    report.DeletedBy = username;
                    // Appending a new GUID keeps the deleted report's name unique and frees the
                    // original name for reuse. For example, "Sales" becomes "Sales (" followed by
                    // a fresh GUID and ")".
                    report.ReportName = report.ReportName + " (" + Guid.NewGuid() + ")"; // we need unique name

                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Returns every SCallNumber, not just the ones linked to the report, and marks as selected
        /// those linked to reportId. An unknown reportId gives the full list with nothing selected.
        /// </summary>
        public List<NumberDto> GetAllNumbers(int reportId)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var numbers = Mapper.Map<List<SCallNumber>, List<NumberDto>>(context.SCallNumbers.ToList());
                // Only the IDs of the linked numbers are fetched; the loop below matches them
                // against the mapped DTOs.
                var selectedNumberIDs = context.SCallNumbers.Where(n => n.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportId)).Select(qn => qn.CallNumber_ID).ToList();
                foreach (var n in numbers)
                {
                    if (selectedNumberIDs.Contains(n.CallNumber_ID))
                    {
                        n.SetSelected(true);
                    }
                }

                return numbers;
            }
        }

        /// <summary>
        /// Links a call number to a report. If either the report or the number is not found,
        /// nothing happens and nothing is saved.
        /// </summary>
        public void AssignNumber(int reportId, int callNumberId)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var report = context.ReportConfigs.FirstOrDefault(qrc => qrc.ReportConfig_ID == reportId);
                var number = context.SCallNumbers.FirstOrDefault(qn => qn.CallNumber_ID == callNumberId);
                if (report != null && number != null)
                {
                    report.SCallNumbers.Add(number);
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Reverse of AssignNumber: removes only the link, and leaves both the number and the
        /// report rows in place.
        /// </summary>
        public void DeassignNumber(int reportId, int callNumberId)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var report = context.ReportConfigs.FirstOrDefault(qrc => qrc.ReportConfig_ID == reportId);
                var number = context.SCallNumbers.FirstOrDefault(qn => qn.CallNumber_ID == callNumberId);
                if (report != null && number != null)
                {
                    report.SCallNumbers.Remove(number);
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Detaches the filter from every report that uses it before deleting the filter row, so no
        /// link rows are left pointing at it. An unknown id does nothing.
        /// </summary>
        public void DeleteCallerFilter(int id)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var filter = context.CallerFilters.FirstOrDefault(lf => lf.CallerFilter_ID == id);
                if (filter != null)
                {
                    foreach (var config in filter.ReportConfigs.ToList())
                    {
                        config.CallerFilters.Remove(filter);
                    }
                    context.CallerFilters.Remove(filter);
                    context.SaveChanges();
                }
            }
        }

        public ProjectFilterDto GetProjectFilterById(int id)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                // FirstOrDefault yields null when no filter has this id, and that null is what
                // gets passed to Mapper.
                var projectFilter = Mapper.Map<ProjectFilter, ProjectFilterDto>(context.ProjectFilters.FirstOrDefault(pf => pf.ProjectFilter_ID == id));
                return projectFilter;
            }
        }

        public int AddProjectFilter(ProjectFilterDto projectFilter)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var newProjectFilter = Mapper.Map<ProjectFilterDto, ProjectFilter>(projectFilter);
                // Add returns the entity that is now tracked; after SaveChanges its
                // ProjectFilter_ID holds the key the insert assigned, and that key is returned.
                var projectFilterEnt = context.ProjectFilters.Add(newProjectFilter);
                context.SaveChanges();
                return projectFilterEnt.ProjectFilter_ID;
            }
        }

        /// <summary>
        /// Same pattern as DeleteCallerFilter: the filter is unlinked from each report first, then
        /// deleted.
        /// </summary>
        public void DeleteProjectFilter(int id)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var filter = context.ProjectFilters.FirstOrDefault(pf => pf.ProjectFilter_ID == id);
                if (filter != null)
                {
                    foreach (var config in filter.ReportConfigs.ToList())
                    {
                        config.ProjectFilters.Remove(filter);
                    }
                    context.ProjectFilters.Remove(filter);
                    context.SaveChanges();
                }
            }
        }

        public void LoadDataFromVelvodexDatabase()
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                ((IObjectContextAdapter)context).ObjectContext.CommandTimeout = 0;
                context.LoadAllData();
            }
        }

        public List<ConnectionConfigDto> GetAllConnectionConfigs()
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var configs = Mapper.Map<List<ConnectionConfig>, List<ConnectionConfigDto>>(context.ConnectionConfigs.ToList());
                return configs;
            }
        }

        public void UpdateConnectionConfig(ConnectionConfigDto connectionConfig)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                // Only TableName, LinkServerName and DatabaseName are copied from the DTO; its
                // other values are ignored. An ID with no matching row does nothing.
                var config = context.ConnectionConfigs.FirstOrDefault(cc => cc.ID == connectionConfig.ID);
                if (config != null)
                {
                    config.TableName = connectionConfig.TableName;
                    config.LinkServerName = connectionConfig.LinkServerName;
                    config.DatabaseName = connectionConfig.DatabaseName;
                    context.SaveChanges();
                }
            }
        }

        public void UpdateViews(string connectionType)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                // Passes connectionType straight to the context method, with no checks in between.
                context.UpdateViews(connectionType);
            }
        }

        /// <summary>
        /// Links language 1 to the report. Nothing is saved if the report or that language is
        /// missing.
        /// </summary>
        public void AssignDefaultLanguage(int reportId)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var report = context.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                const int engLangId = 1;
                var language = context.Languages.FirstOrDefault(l => l.Language_ID == engLangId);
                if (report != null && language != null)
                {
                    report.Languages.Add(language);
                    context.SaveChanges();
                }
            }
        }

        public int AddTask(int reportId, int languageId, string taskName, string taskEmails,
            string nameInTaskPlanner, DateTime? creationDate, string range, int rangeCode, string pdfTemplate, string htmlTemplate,
            SecureString pdfPassword, string xmlText, bool withCharts, string taskEmailSubject, string customNamePrefix)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                // Separators in the e-mail list are replaced with commas and trailing commas and
                // spaces are trimmed. For example, if emailSeparator[0] is ';', then "a@x;b@x; "
                // becomes "a@x,b@x". A languageId of 0 is stored as 1, and the password is stored
                // as the Base64 text that SecurePasswodToBase64 returns.
                var newTask = new Task
                {
                    Name = taskName,
                    TaskEmails = string.IsNullOrEmpty(taskEmails) ? taskEmails : taskEmails.Replace(emailSeparator[0], ',').TrimEnd(',', ' '),
                    TaskEmailSubject = taskEmailSubject,
                    NameInTaskPlanner = nameInTaskPlanner,
                    CreationDate = creationDate,
                    Range = range,
                    RangeCode = rangeCode,
                    ReportConfig_ID = reportId,
                    PDFTemplate = pdfTemplate,
                    HTMLTemplate = htmlTemplate,
                    Language_ID = languageId == 0 ? 1 : languageId, // 0 is invariant lang means not localized, 1 is eng
                    PDFPassword = SecurePasswodToBase64(pdfPassword),
                    XmlText = xmlText,
                    WithCharts = withCharts,
                    CustomNamePrefix = customNamePrefix
                };
                context.Tasks.Add(newTask);
                context.SaveChanges();
                // Task_ID is read after SaveChanges, once the insert has given the new task its
                // key.
                return newTask.Task_ID;
            }
        }

        public List<TaskDto> GetAllTasks(int reportId)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                // Soft-deleted tasks are left out. Commas are turned back into emailSeparator[0]
                // on the tracked entities before mapping; since SaveChanges is never called, this
                // change only reaches the DTOs and is not written back.
                var taks = context.Tasks.Where(t => t.ReportConfig_ID == reportId && !t.Deleted).ToList();
                foreach (var task in taks)
                {
                    task.TaskEmails = string.IsNullOrEmpty(task.TaskEmails) ? task.TaskEmails : task.TaskEmails.Replace(',', emailSeparator[0]);
                }
                var tasks = Mapper.Map<List<Task>, List<TaskDto>>(taks);
                foreach (var task in tasks)
                {
                    // GetLastExecution is called once per task and returns its answer through the
                    // "Result" output parameter, which is then stored as text in
                    // LastExecutionDate.
                    var resultPar = new ObjectParameter("Result", typeof(string));
                    context.GetLastExecution(task.Task_ID, resultPar);
                    task.LastExecutionDate = resultPar.Value.ToString();
                }
                return tasks;
            }
        }

        /// <summary>
        /// Replaces only XmlText. A taskId with no matching task is ignored.
        /// </summary>
        public void UpdateTaskXmlText(int taskId, string xmlText)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var task = context.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
                if (task != null)
                {
                    task.XmlText = xmlText;
                    context.SaveChanges();
                }
            }
        }
        #endregion

    }
}

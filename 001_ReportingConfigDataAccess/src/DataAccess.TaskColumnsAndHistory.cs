/*
 * Manages report tasks and report types in the database: duplicating tasks, assigning and
 * unassigning columns, per-task and per-report-type column names and positions, and reading call
 * histories, runs, tasks and languages. Each public method opens its own ReportConfigContext2005
 * with the shared connectionString, queries or changes entities, calls SaveChanges where it
 * writes, and maps results to DTOs with AutoMapper. DuplicateTask calls DefineAlias and
 * ChangePosition with the new task's id, so the copy must be saved first. Missing rows make a
 * method return null or -1, or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Gurock.SmartInspect;
using ReportingConfig.DataAccess.EF6.DbModel2005;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using Task = ReportingConfig.DataAccess.EF6.DbModel2005.Task;

namespace ReportingConfig.DataAccess
{
    public partial class DataAcces : IDataAccess
    {
        /// <summary>
        /// Copies a task, its column assignments, aliases and custom positions under a fresh name,
        /// and returns the copy as a DTO, or null when no task has the given id.
        /// </summary>
        public TaskDto DuplicateTask(int taskId)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var task = context.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
                if (task == null)
                {
                    return null;
                }
                // Takes the source task's related collections into lists before the duplicate is
                // added, so the loops below work over fixed copies.
                var columns = task.Columns.ToList();
                var aliases = task.Aliases.ToList();
                var positions = task.CustomPositions.ToList();
                // One new GUID string serves as both Name and NameInTaskPlanner, so the copy never
                // reuses the source's name.
                var name = Guid.NewGuid().ToString();

                // Only these scalar fields are copied, and CreationDate is today's date rather
                // than the source's; columns, aliases and positions are attached afterwards.
                var dupTask = new Task
                                  {
                                      Name = name,
                                      NameInTaskPlanner = name,
                                      TaskEmails = task.TaskEmails,
                                      TaskEmailSubject = task.TaskEmailSubject,
                                      CreationDate = DateTime.Today,
                                      Range = task.Range,
                                      RangeCode = task.RangeCode,
                                      ReportConfig_ID = task.ReportConfig_ID,
                                      XmlText = task.XmlText,
                                      PDFTemplate = task.PDFTemplate,
                                      HTMLTemplate = task.HTMLTemplate,
                                      Language_ID = task.Language_ID,
                                      PDFPassword = task.PDFPassword,
                                      WithCharts = task.WithCharts,
                                      IntervalValue = task.IntervalValue,
                                      WithLegend = task.WithLegend,
                                      JoinTransferredCalls = task.JoinTransferredCalls
                                  };
                // Add returns the tracked entity, and the first SaveChanges gives it a Task_ID,
                // which the alias and position calls below need.
                dupTask = context.Tasks.Add(dupTask);
                context.SaveChanges();

                // The same Column entities the source uses are linked to the copy, so both tasks
                // share the columns rather than getting new ones.
                foreach (var column in columns)
                {
                    dupTask.Columns.Add(column);
                }
                context.SaveChanges();

                // Each alias is recreated for the copy from its ColumnName's column, report type
                // and language ids and its own name.
                foreach (var alias in aliases)
                {
                    DefineAlias(dupTask.Task_ID, alias.ColumnName.Column_ID, alias.ColumnName.ReportType_ID,
                                alias.ColumnName.Language_ID, alias.Name);
                }

                // ChangePosition opens a separate context and looks the task up by id, so it finds
                // the copy only because it was saved above; there it adds a CustomPosition for the
                // copy.
                foreach (var position in positions)
                {
                    ChangePosition(dupTask.Task_ID, position.ColumnPosition.Column_ID, position.Position);
                }
                // Commas in TaskEmails become the first element of emailSeparator, so with ';'
                // there "a,b" becomes "a;b". Null or empty values stay as they are. No SaveChanges
                // follows, so the change reaches only the returned DTO.
                dupTask.TaskEmails = string.IsNullOrEmpty(dupTask.TaskEmails) ? dupTask.TaskEmails : dupTask.TaskEmails.Replace(',', emailSeparator[0]);
                
                return Mapper.Map<Task, TaskDto>(dupTask);
            }
        }

        /// <summary>
        /// Links each listed column to the task. Ids with no matching column are skipped, and
        /// nothing happens when the task is missing.
        /// </summary>
        public void AssignColumns(int taskId, List<int> columnsToAssign)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var task = context.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
                if (task == null)
                {
                    return;
                }
                foreach (var columnId in columnsToAssign)
                {
                    var column = context.Columns.FirstOrDefault(col => col.Column_ID == columnId);
                    if (column != null)
                    {
                        task.Columns.Add(column);
                    }
                }
                context.SaveChanges();
            }
        }

        public void DeassignColumns(int taskId, List<int> columnsToDeassign)
        {
            // The requested ids are logged before the task is looked up, so the log entry appears
            // even when the task does not exist.
            SiAuto.Main.LogCollection(string.Format("Deleting columns from DeassignColumns call for task {0}", taskId), columnsToDeassign);
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var task = context.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
                if (task == null)
                {
                    return;
                }

                foreach (var columnId in columnsToDeassign)
                {
                    var column = context.Columns.FirstOrDefault(col => col.Column_ID == columnId);
                    if (column != null)
                    {
                        // Only columns found by id are removed from the task's collection; unknown
                        // ids are ignored and all removals are saved together.
                        task.Columns.Remove(column);
                    }
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Creates or updates the task's custom position for one column. It does nothing when the
        /// task is missing or when the column has no position row for the report type of the task's
        /// report config.
        /// </summary>
        public void ChangePosition(int taskId, int columnId, int position)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                Task tsk = context.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
                if (tsk == null)
                {
                    return;
                }
                ColumnPosition colPosition =
                    context.ColumnPositions.FirstOrDefault(
                        cp => cp.Column_ID == columnId && cp.ReportType_ID == tsk.ReportConfig.ReportType_ID);
                if (colPosition == null)
                {
                    return;
                }
                CustomPosition tskColumnPos = context.CustomPositions.FirstOrDefault(cusp => cusp.ColumnPosition_ID == colPosition.ColumnPosition_ID
                                                                                         && cusp.Task_ID == taskId);
                // No existing custom position for this task and column position means a new one is
                // added; otherwise its Position is overwritten.
                if (tskColumnPos == null)
                {
                    tsk.CustomPositions.Add(new CustomPosition
                                                {
                                                    ColumnPosition_ID = colPosition.ColumnPosition_ID,
                                                    Task_ID = taskId,
                                                    Position = position
                                                });
                }
                else
                {
                    tskColumnPos.Position = position;
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the call histories of every task in the given report config, newest first by
        /// CallHistory_ID; no match gives an empty list.
        /// </summary>
        public List<HistorcialCallDto> GetAllHistoricalCalls(int reportId)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                return
                    Mapper.Map<List<CallHistory>, List<HistorcialCallDto>>(
                        context.CallHistories.Where(ch => ch.Task.ReportConfig_ID == reportId).OrderByDescending(
                            ch => ch.CallHistory_ID).ToList());
            }
        }

        /// <summary>
        /// Same as the report-wide query but restricted to one task id, also newest first.
        /// </summary>
        public List<HistorcialCallDto> GetTaskHistoricalCalls(int taskId)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                return
                    Mapper.Map<List<CallHistory>, List<HistorcialCallDto>>(
                        context.CallHistories.Where(ch => ch.Task_ID == taskId).OrderByDescending(
                            ch => ch.CallHistory_ID).ToList());
            }
        }

        /// <summary>
        /// Returns null instead of throwing when no task matches.
        /// </summary>
        public TaskDto GetTask(int taskId)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                Task task = context.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
                if (task != null)
                {
                    return Mapper.Map<Task, TaskDto>(task);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns null when no language has the given id.
        /// </summary>
        public LanguageDto GetLanguage(int languageId)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                Language lang = context.Languages.FirstOrDefault(l => l.Language_ID == languageId);
                if (lang != null)
                {
                    return Mapper.Map<Language, LanguageDto>(lang);
                }
                return null;
            }
        }

        /// <summary>
        /// The sessionId parameter is compared with CallHistory_ID, so it selects the runs of one
        /// call history, newest Run_ID first.
        /// </summary>
        public List<RunDto> GetAllRuns(int sessionId)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                return
                    Mapper.Map<List<Run>, List<RunDto>>(
                        context.Runs.Where(r => r.CallHistory_ID == sessionId).OrderByDescending(r => r.Run_ID).ToList
                            ());
            }
        }

        /// <summary>
        /// Returns the report type's columns with names in the given language, each carrying its
        /// report-type position and sorted by that position.
        /// </summary>
        public List<ColumnDto> GetAllReportTypeColumns(int reportTypeID, int languageID)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                #region Get actual column names and order

                List<ColumnName> queryResultsNames =
                    context.ColumnNames.Where(col => col.ReportType_ID == reportTypeID && col.Language_ID == languageID).OrderBy(c => c.Column_ID)
                        .ToList();

                List<ColumnPosition> queryResultsPostions =
                    context.ColumnPositions.Where(col => col.ReportType_ID == reportTypeID).OrderBy(c => c.Column_ID).ToList();

                List<ColumnDto> columns = Mapper.Map<List<ColumnName>, List<ColumnDto>>(queryResultsNames);
                // Keeps only positions whose column has a name in this language, in Column_ID
                // order, so they can be paired by index with the mapped names.
                List<int> changedPosList = queryResultsPostions
                    .Where(tcp => queryResultsNames.Any(n => n.Column_ID == tcp.Column_ID))
                    .Select(tcp => tcp.Position).ToList();

                int i = 0;
                foreach (var column in columns)
                {
                    // Names and positions are paired by index, both sorted by Column_ID, so each
                    // named column needs exactly one position row for this report type. Fewer
                    // positions than names throws ArgumentOutOfRangeException, and missing rows
                    // shift the pairing. Position rows of columns without a name in this language
                    // are skipped. Example: names for columns 3, 5 and 9 with
                    // positions 2, 0 and 1 come back in the order 5, 9, 3.
                    column.Position = changedPosList[i++];
                }

                // OrderBy is stable, so columns with equal positions stay in Column_ID order.
                return columns.OrderBy(c => c.Position).ToList();

                #endregion
            }
        }

        /// <summary>
        /// Renames one column for a report type and language; saves nothing when no such name row
        /// exists.
        /// </summary>
        public void ChangeRTColumnName(int reportTypeId, int languageId, int columnId, string columnName)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                ColumnName colName =
                    context.ColumnNames.FirstOrDefault(
                        cn => cn.ReportType_ID == reportTypeId && cn.Language_ID == languageId && cn.Column_ID == columnId);
                if (colName != null)
                {
                    colName.Name = columnName;
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Sets the report-type default position of one column; no matching row means no change.
        /// </summary>
        public void ChangeRTColumnPosition(int reportTypeId, int columnId, int position)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                ColumnPosition cp =
                    context.ColumnPositions.FirstOrDefault(
                        cn => cn.ReportType_ID == reportTypeId && cn.Column_ID == columnId);
                if (cp != null)
                {
                    cp.Position = position;
                    context.SaveChanges();
                }
            }
        }


        /// <summary>
        /// Finds a column by code, ignoring case, and adds a name row for each listed language and
        /// one position row for the report type. It returns the column id, or -1 when no column has
        /// that code and nothing is added.
        /// </summary>
        public int AddRTColumn(int reportTypeId, string columnCode, string columnName, List<int> languagesIds, int position)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var col = context.Columns.FirstOrDefault(
                    c => c.ColumnCode.Equals(columnCode, StringComparison.CurrentCultureIgnoreCase));
                if (col != null)
                {
                    // Every language gets the same name text, and an empty language list adds only
                    // the position row.
                    foreach (var langId in languagesIds)
                    {
                        context.ColumnNames.Add(new ColumnName
                                                    {
                                                        Column_ID = col.Column_ID,
                                                        ReportType_ID = reportTypeId,
                                                        Language_ID = langId,
                                                        Name = columnName
                                                    });
                    }
                    // A position row is added without checking for an existing one for this column
                    // and report type.
                    context.ColumnPositions.Add(new ColumnPosition
                                                    {
                                                        Column_ID = col.Column_ID,
                                                        ReportType_ID = reportTypeId,
                                                        Position = position
                                                    });
                    context.SaveChanges();
                    return col.Column_ID;
                }
                return -1;
            }
        }

        /// <summary>
        /// Renames the column with the given code for one report type and language. It does nothing
        /// when either the column or its name row is missing.
        /// </summary>
        public void UpdateRTColumnName(int reportTypeId, string columnCode, string columnName, int languagesId)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var col = context.Columns.FirstOrDefault(
                    c => c.ColumnCode.Equals(columnCode, StringComparison.CurrentCultureIgnoreCase));
                if (col != null)
                {
                    ColumnName colName =
                        context.ColumnNames.FirstOrDefault(cn => cn.Column_ID == col.Column_ID
                                                           && cn.ReportType_ID == reportTypeId && cn.Language_ID == languagesId);
                    if (colName != null)
                    {
                        colName.Name = columnName;
                        context.SaveChanges();
                    }
                }
            }
        }
    }
}

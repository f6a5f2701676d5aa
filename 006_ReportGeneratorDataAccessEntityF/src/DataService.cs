/*
 * Provides the report generator's access to its configuration database through a
 * ReportConfigContext built from one shared static connection string, plus a raw SQL path that
 * returns a DataSet. Most methods open their own context, set a command timeout in seconds, run
 * one lookup or update, and dispose the context before returning, so no tracked entity outlives a
 * call. Entities become DTOs through AutoMapper maps that the static constructor registers once,
 * and ConnectionString must be assigned before any method runs. The two column methods join
 * columns, localized names, report-type positions, per-task custom positions and aliases in memory
 * to build an ordered column list. The write methods add templates, run records, call history and
 * mail server settings, each with a single SaveChanges at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;
using AutoMapper;
using ReportGenerator.ModelsAndContracts;
using ReportGenerator.ModelsAndContracts.Dtos;
using Gurock.SmartInspect;

namespace ReportGenerator.DataAccess.EntityFramework
{
    public class DataService
    {
        /// <summary>
        /// Holds an Entity Framework connection string rather than a plain SQL one, since SqlQuery
        /// unwraps the provider string from it. Every method reads it, and it stays null until a
        /// caller assigns it.
        /// </summary>
        public static string ConnectionString = null;

        /// <summary>
        /// Runs once, before the first use of DataService, and registers maps in both directions on
        /// the global static Mapper. GetAllIncludedColumns relies on the ColumnName to
        /// ReportColumnDto map.
        /// </summary>
        static DataService()
        {
            // create automapper mappings - value task dtos
            Mapper.CreateMap<ColumnNameDto, ColumnName>();
            Mapper.CreateMap<ColumnName, ColumnNameDto>();
            Mapper.CreateMap<ReportColumnDto, ColumnName>();
            Mapper.CreateMap<ColumnName, ReportColumnDto>();
            Mapper.CreateMap<Task, TaskDto>();
            Mapper.CreateMap<TaskDto, Task>();
            Mapper.CreateMap<ReportConfig, ReportConfigDto>();
            Mapper.CreateMap<ReportConfigDto, ReportConfig>();
            Mapper.CreateMap<CallHistory, CallHistoryDto>();
            Mapper.CreateMap<CallHistoryDto, CallHistory>();
            Mapper.CreateMap<MailServerKeyValue, MailServerKeyValueDto>();
            Mapper.CreateMap<MailServerKeyValueDto, MailServerKeyValue>();
        }

        /// <summary>
        /// Executes the given text as-is and loads the entire result into memory. Only the first
        /// result set is read into the single table.
        /// </summary>
        public DataSet SqlQuery(string query, int timeout)
        {
            // SqlConnection cannot parse the Entity Framework format, so the builder extracts the
            // inner provider connection string.
            var sqlConnectionString = new System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder(DataService.ConnectionString).ProviderConnectionString;
            using (var conn = new SqlConnection(sqlConnectionString))
            {
                var cmd = conn.CreateCommand();
                cmd.CommandTimeout = timeout;
                cmd.CommandText = query;
                conn.Open();

                var rdr = cmd.ExecuteReader();
                var table = new DataTable();

                var dataSet = new DataSet();
                table.Load(rdr);
                // These names become the row element and root element if the DataSet is written
                // out as XML.
                table.TableName = "Zeile";
                dataSet.Tables.Add(table);
                dataSet.DataSetName = "Liste";

                rdr.Close();
                conn.Close();

                return dataSet;
            }
        }

        /// <summary>
        /// A null or empty taskName selects by id. Any other name selects by name and ignores
        /// taskId. When several tasks share a name, the first row returned wins. Returns null when
        /// nothing matches.
        /// </summary>
        public TaskDto GetTask(int taskId, int timeout, string taskName = "")
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = timeout;
                var task = string.IsNullOrEmpty(taskName) ? ctx.Tasks.FirstOrDefault(t => t.Task_ID == taskId) :
                ctx.Tasks.FirstOrDefault(t => t.Name == taskName);
                return task == null ? null : Mapper.Map<Task, TaskDto>(task);
            }
        }

        /// <summary>
        /// No command timeout is set here, so the context default applies.
        /// </summary>
        public List<TaskDto> GetZeroConfigTasks()
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                var tasks = ctx.Tasks.Where(t => t.ZeroConfig == true).ToList();
                var tasksDto = Mapper.Map<List<Task>, List<TaskDto>>(tasks);
                return tasksDto;
            }
        }

        public List<TaskDto> GetAllTasks()
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                var tasks = ctx.Tasks.ToList();
                var tasksDto = Mapper.Map<List<Task>, List<TaskDto>>(tasks);
                return tasksDto;
            }
        }

        /// <summary>
        /// Uses a fixed 10-second timeout, as do most of the lookups below. Returns null for an
        /// unknown id.
        /// </summary>
        public ReportConfigDto GetReportConfig(int reportId)
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = 10;
                var report = ctx.ReportConfigs.FirstOrDefault(r => r.ReportConfig_ID == reportId);
                return report == null ? null : Mapper.Map<ReportConfig, ReportConfigDto>(report);
            }
        }

        public CallHistoryDto GetCallHistory(int callHistoryId, int timeout)
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = timeout;
                var callHistory = ctx.CallHistories.FirstOrDefault(ch => ch.CallHistory_ID == callHistoryId);
                return callHistory == null ? null : Mapper.Map<CallHistory, CallHistoryDto>(callHistory);
            }
        }

        public string GetLanguageIsoCode(int languageId)
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = 10;
                var lang = ctx.Languages.FirstOrDefault(l => l.Language_ID == languageId);
                return lang == null ? string.Empty : lang.ISOCode;
            }
        }

        /// <summary>
        /// Takes a report config id, not a report type id, and reads the type name through the
        /// ReportType navigation while the context is still open. Returns an empty string when the
        /// config is missing.
        /// </summary>
        public string GetReportTypeName(int reportId)
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = 10;
                var reportConfig = ctx.ReportConfigs.FirstOrDefault(r => r.ReportConfig_ID == reportId);
                return reportConfig == null ? string.Empty : reportConfig.ReportType.Type;
            }
        }

        /// <summary>
        /// Converts the stored code string to the enum. The switch compares strings
        /// case-sensitively, so "cr" or an unknown code falls to OTHER, as does a missing report
        /// type.
        /// </summary>
        public ReportTypeCode GetReportTypeCode(int reportTypeId)
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = 10;
                var reportType = ctx.ReportTypes.FirstOrDefault(r => r.ReportType_ID == reportTypeId);
                if (reportType == null)
                {
                    return ReportTypeCode.OTHER;
                }

                switch (reportType.Code)
                {
                    case "CR": return ReportTypeCode.CR;
                    case "QR": return ReportTypeCode.QR;
                    case "QAR": return ReportTypeCode.QAR;
                    case "QASR": return ReportTypeCode.QASR;
                    case "SHR": return ReportTypeCode.SHR;
                    case "SARIB": return ReportTypeCode.SARIB;
                    case "SAROB": return ReportTypeCode.SAROB;
                    case "SARIOB": return ReportTypeCode.SARIOB;
                    case "SARI": return ReportTypeCode.SARI;
                    case "SIBR": return ReportTypeCode.SIBR;
                    case "DPDED": return ReportTypeCode.DPDED;
                    case "DPDCD": return ReportTypeCode.DPDCD;
                    case "DPRP": return ReportTypeCode.DPRP;
                    default: return ReportTypeCode.OTHER;
                }
            }
        }

        public string GetReportSetId(int reportTypeId)
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = 10;
                var reportType = ctx.ReportTypes.FirstOrDefault(rt => rt.ReportType_ID == reportTypeId);
                return reportType == null ? string.Empty : reportType.SetId;
            }
        }

        /// <summary>
        /// Adds each name that is not already a PDF (type 0) template of the report type. The
        /// existing-name list is rebuilt on every pass, so a name that appears twice in the input
        /// is added only once: existing {A} plus input [A, B, B] adds one B. A matching HTML
        /// template does not block the add. An unknown type is a silent no-op.
        /// </summary>
        public void UpdateReportTypePDFTemplates(int reportTypeId, List<string> templates, int timeout)
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = timeout;
                var reportType = ctx.ReportTypes.FirstOrDefault(rt => rt.ReportType_ID == reportTypeId);
                if (reportType != null)
                {
                    foreach (var templateName in templates)
                    {
                        if (!reportType.ReportTemplates.Where(t => t.Type == 0).Select(t => t.Name).ToList().Contains(templateName))
                        {
                            reportType.ReportTemplates.Add(new ReportTemplate
                            {
                                Name = templateName,
                                Type = 0, //PDF
                                Active = true
                            });
                        }
                    }
                    ctx.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Same as the PDF variant, but checks and adds only type 1 templates.
        /// </summary>
        public void UpdateReportTypeHTMLTemplates(int reportTypeId, List<string> templates, int timeout)
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = timeout;
                var reportType = ctx.ReportTypes.FirstOrDefault(rt => rt.ReportType_ID == reportTypeId);
                if (reportType != null)
                {
                    foreach (var templateName in templates)
                    {
                        if (!reportType.ReportTemplates.Where(t => t.Type == 1).Select(t => t.Name).ToList().Contains(templateName))
                        {
                            reportType.ReportTemplates.Add(new ReportTemplate
                            {
                                Name = templateName,
                                Type = 1, //HTML
                                Active = true
                            });
                        }
                    }
                    ctx.SaveChanges();
                }
            }
        }

        /// <summary>
        /// sessionId is matched against CallHistory_ID, and the new run is appended to that
        /// history. The dates and other values are stored as the strings given. A missing history
        /// is ignored silently.
        /// </summary>
        public void RegisterRunEntry(int sessionId, string callDate, string callType, string username, string status, string notes, int timeout)
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = timeout;
                var callHistory = ctx.CallHistories.FirstOrDefault(ch => ch.CallHistory_ID == sessionId);
                if (callHistory != null)
                {
                    callHistory.Runs.Add(new Run {CallDate = callDate, CallType = callType, Username = username, Status = status, Notes = notes });
                    ctx.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Creates a new call history and its first run together.
        /// </summary>
        public void RegisterHistoryEntry(int taskId, string reportType, string firstDay, string lastDay, string range, string language, string xmlRequest, string callDate, string callType, string username, string status, string notes, int timeout)
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = timeout;
                // Add returns the entity that was added, so its Runs collection attaches the run.
                // The one SaveChanges then inserts both rows.
                var runs = ctx.CallHistories.Add(new CallHistory
                {
                    Task_ID = taskId,
                    ReportType = reportType,
                    FirstDay = firstDay,
                    LastDay = lastDay,
                    Range = range,
                    Language = language,
                    XmlRequest = xmlRequest
                }).Runs;
                runs.Add(new Run {CallDate = callDate, CallType = callType, Username = username, Status = status, Notes = notes});
                ctx.SaveChanges();
            }
        }

        /// <summary>
        /// Returns null when the report config is missing. A missing task is allowed and only skips
        /// aliasing. All columns are loaded, then left-joined in memory.
        /// </summary>
        public IEnumerable<ColumnNameDto> GetAllColumns(int taskId, int reportId, int languageId)
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = 10;
                var reportConfig = ctx.ReportConfigs.FirstOrDefault(r => r.ReportConfig_ID == reportId);
                var tasks = ctx.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
                if (reportConfig == null)
                {
                    return null;
                }
                var columns = ctx.Columns.ToList();
                var columnName = ctx.ColumnNames.Where(col => col.ReportType_ID == reportConfig.ReportType_ID && col.Language_ID == languageId).ToList();
                var colPositions = ctx.ColumnPositions.Where(colPos => colPos.ReportType_ID == reportConfig.ReportType_ID).ToList();
                var colCustomPositions = ctx.CustomPositions.Where(custPos => custPos.Task_ID == taskId).ToList();
                var aliases = tasks == null ? new List<Alias>() : tasks.Aliases.ToList();

                // Every join is a left outer join through DefaultIfEmpty, so each column yields at
                // least one row. A column with two name rows or two position rows yields several
                // rows. A column with no type position gets a null key and matches no custom
                // position.
                var colNames = (from col in columns
                               join colNames2 in columnName on col.Column_ID equals colNames2.Column_ID into joinedStuff
                               from colName in joinedStuff.DefaultIfEmpty()
                               join colPos in colPositions on col.Column_ID equals colPos.Column_ID into joinedStuffForPos
                               from colPos in joinedStuffForPos.DefaultIfEmpty()
                               join custPos in colCustomPositions on colPos == null ? default(int?) : colPos.ColumnPosition_ID equals custPos.ColumnPosition_ID into joinedStuffForCustomPos
                               from custPos in joinedStuffForCustomPos.DefaultIfEmpty()
                               select new ColumnNameDto
                               {
                                   // Position priority is custom, then type default, then null.
                                   // For example, type position 3 with a custom position 7 gives
                                   // 7. ColumnName_ID is 0 and Name is null when there is no
                                   // localized name.
                                   Column_ID = col.Column_ID,
                                   ColumnName_ID = (colName == null) ? 0 : colName.ColumnName_ID,
                                   Name = (colName == null) ? null : colName.Name,
                                   Position = (custPos == null) ? (colPos == null ? default(int?) : colPos.Position) : custPos.Position
                               }).ToList();
                // Without a task, Alias is never assigned.
                if (tasks != null)
                {
                    foreach (var column in colNames)
                    {
                        // The alias must match the task, the localized name id and the language. A
                        // missing or empty alias falls back to the localized column name.
                        var alias = tasks.Aliases.FirstOrDefault(a => a.Task_ID == taskId && a.ColumnName_ID == column.ColumnName_ID && a.ColumnName.Language_ID == languageId);
                        column.Alias = (alias != null && !string.IsNullOrEmpty(alias.Name)) ? alias.Name : column.Name;
                        // Every uppercase 'X' is replaced by the report's ConnectedInXSec value.
                        // For example, "Within X s" with 20 becomes "Within 20 s".
                        if (column.Alias != null && column.Alias.Contains('X'))
                        {
                            column.Alias = column.Alias.Replace("X", "" + reportConfig.ConnectedInXSec);
                        }
                    }
                }

                return colNames;
            }
        }

        /// <summary>
        /// Returns null when the report config is missing. columnNames, columnPositions and
        /// mappedColumnNames are each built from the same columns list in the same order. The
        /// index-based loops below pair entries by position in these lists and depend on that
        /// alignment.
        /// </summary>
        public List<ReportColumnDto> GetAllIncludedColumns(int taskId, int reportId, int languageId)
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = 10;
                var reportConfig = ctx.ReportConfigs.FirstOrDefault(r => r.ReportConfig_ID == reportId);
                if (reportConfig == null)
                {
                    return null;
                }
                var columns = ctx.Columns.ToList();
                var columnName = ctx.ColumnNames.Where(col => col.ReportType_ID == reportConfig.ReportType_ID && col.Language_ID == languageId).ToList();
                // GroupJoin gives exactly one entry per column and takes the first matching
                // localized name, or an empty string when none exists.
                var columnNames = columns.GroupJoin(
                    columnName,
                    col => col.Column_ID,
                    colName => colName.Column_ID,
                    (col, colNames) => new ColumnName
                    {
                        Column_ID = col.Column_ID,
                        Column = col,
                        Name = colNames.Any() ? colNames.ToList()[0].Name : string.Empty,
                    }).ToList();
                var typeColumnPositions = ctx.ColumnPositions.Where(col => col.ReportType_ID == reportConfig.ReportType_ID).ToList();
                // One entry per column again. A column with no type position gets
                // ColumnPosition_ID 0 and Position 0.
                var columnPositions = columns.GroupJoin(
                    typeColumnPositions,
                    col => col.Column_ID,
                    colPosition => colPosition.Column_ID,
                    (col, colPositions) => new ColumnPosition
                    {
                        Column_ID = col.Column_ID,
                        Column = col,
                        ColumnPosition_ID = (colPositions.Any()) ? colPositions.ToList()[0].ColumnPosition_ID : 0,
                        Position = (colPositions.Any()) ? colPositions.ToList()[0].Position : 0
                    }).ToList();

                // The map does not fill ColumnCode, so it is copied from the matching entity by
                // index.
                var mappedColumnNames = Mapper.Map<List<ColumnName>, List<ReportColumnDto>>(columnNames);
                var x = 0;
                foreach (var mappedColumnName in mappedColumnNames)
                {
                    mappedColumnName.ColumnCode = columnNames[x++].Column.ColumnCode;
                }

                // Starts with the report type's default positions.
                var columnPositionsList = columnPositions.Select(tcp => tcp.Position).ToList();

                var tasks = ctx.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
                if (tasks != null)
                {
                    var requestedColumns = tasks.Columns.Select(c => c.Column_ID).ToList();
                    var colCustomPositions = ctx.CustomPositions.Where(col => col.Task_ID == taskId).ToList();
                    // Each custom position overwrites the entry with the same ColumnPosition_ID.
                    // Ones with no match are ignored. The list is then rebuilt so the overrides
                    // take effect.
                    if (colCustomPositions.Any())
                    {
                        foreach (var cusPosition in colCustomPositions)
                        {
                            var colPosition = columnPositions.FirstOrDefault(c => c.ColumnPosition_ID == cusPosition.ColumnPosition_ID);
                            if (colPosition != null)
                            {
                                colPosition.Position = cusPosition.Position;
                            }

                        }
                        columnPositionsList = columnPositions.Select(tcp => tcp.Position).ToList();
                    }

                    var y = 0;
                    foreach (var mappedGroupDto in mappedColumnNames)
                    {
                        // Unlike GetAllColumns, a missing alias gives an empty string rather than
                        // the column name.
                        var alias = tasks.Aliases.FirstOrDefault(a => a.Task_ID == taskId && a.ColumnName_ID == mappedGroupDto.ColumnName_ID && a.ColumnName.Language_ID == languageId);
                        mappedGroupDto.Alias = alias != null ? alias.Name : string.Empty;
                        // A column is marked selected only when the task's own Columns include it.
                        if (requestedColumns.Contains(mappedGroupDto.Column_ID))
                        {
                            mappedGroupDto.SetSelected(true);
                        }
                        mappedGroupDto.Position = columnPositionsList[y++];
                    }
                }
                else
                {
                    var y = 0;
                    foreach (var mappedGroupDto in mappedColumnNames)
                    {
                        mappedGroupDto.Position = columnPositionsList[y++];
                    }
                }
                
                // Sorts ascending by position. OrderBy is stable, so ties keep the column order,
                // and columns without a position (0) come first.
                return mappedColumnNames.OrderBy(c => c.Position).ToList();
            }
        }

        /// <summary>
        /// Forces a real query on Languages to prove the connection works. Any failure there is
        /// printed to the console and reported as false.
        /// </summary>
        public static bool CheckDBConnection(int timeout)
        {
            ReportConfigContext ctx;
            try
            {
                // This context is not wrapped in a using block. Exceptions from Database.Exists
                // below are outside the try and propagate to the caller.
                ctx = new ReportConfigContext(DataService.ConnectionString);
                ctx.Languages.ToList();
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = timeout;
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("DB Connection error: " + e.Message);
                return false;
            }
            return ctx.Database.Exists();
        }

        /// <summary>
        /// Static, so it can be called without an instance. Returns ids in the order the database
        /// returns them.
        /// </summary>
        public static List<int> GetAllReportTypesIds()
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = 10;
                return ctx.ReportTypes.Select(rt => rt.ReportType_ID).ToList();
            }
        }

        /// <summary>
        /// Inserts a category only when no category has that name yet. An existing one is left
        /// unchanged, so the method never renames or deletes.
        /// </summary>
        public void UpdateMailServerCategory(MailServerCategoryDto category)
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = 10;
                if (!ctx.MailServerCategories.Any(c => c.CategoryName.Equals(category.CategoryName)))
                {
                    var newMailServerCategory = new MailServerCategory
                    {
                        CategoryName = category.CategoryName
                    };
                    ctx.MailServerCategories.Add(newMailServerCategory);
                    ctx.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Appends a new key/value row under the named category without checking for an existing
        /// key, so repeated calls add repeated rows. An unknown category is ignored silently.
        /// </summary>
        public void UpdateMailServerKeyValue(MailServerKeyValueDto keyValue)
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = 10;
                var category = ctx.MailServerCategories.FirstOrDefault(c => c.CategoryName.Equals(keyValue.Category));
                if (category != null)
                {
                    category.MailServerKeyValues.Add(new MailServerKeyValue { MailServerKey = keyValue.MailServerKey, MailServerValue = keyValue.MailServerValue });
                    ctx.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Calls the context's UpdateZeroConfig with true and the caller's timeout, and returns its
        /// integer result. The calls before and after are logged through SmartInspect.
        /// </summary>
        public static int UpdateZeroConfig(int timeout)
        {
            try
            {
                using (var ctx = new ReportConfigContext(DataService.ConnectionString))
                {
                    SiAuto.Main.LogMessage("ReportGenerator::DataService::ZeroConfig:Calling UpdateZeroConfig procedure");
                    var returnValue = ctx.UpdateZeroConfig(true, timeout);
                    SiAuto.Main.LogMessage("ReportGenerator::DataService::ZeroConfig:UpdateZeroConfig procedure called successfully");
                    return returnValue;
                }
            }
            catch (Exception ex)
            {
                SiAuto.Main.LogException("ReportGenerator::DataService::ZeroConfig", ex);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        /// <summary>
        /// Filters through the category navigation by name. An unknown category yields an empty
        /// list.
        /// </summary>
        public List<MailServerKeyValueDto> GetMailServerKeysValues(string category)
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                ((IObjectContextAdapter)ctx).ObjectContext.CommandTimeout = 10;
                return
                    Mapper.Map<List<MailServerKeyValue>, List<MailServerKeyValueDto>>(
                        ctx.MailServerKeyValues.Where(mskv => mskv.MailServerCategory.CategoryName.Equals(category)).ToList());
            }
        }

        /// <summary>
        /// No timeout is set, and an unknown task is a silent no-op.
        /// </summary>
        public void UpdateTaskXmlText(int taskId, string xmlText)
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                var task = ctx.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
                if (task != null)
                {
                    task.XmlText = xmlText;
                    ctx.SaveChanges();
                }
            }
        }

        /// <summary>
        /// ToList reads the result while the context is still open. The returned list therefore
        /// does not depend on the disposed context.
        /// </summary>
        public List<string> DataProtectionProcedure(int taskId)
        {
            using (var ctx = new ReportConfigContext(DataService.ConnectionString))
            {
                return ctx.DataProtection(taskId).ToList();
            }
        }
    }
}

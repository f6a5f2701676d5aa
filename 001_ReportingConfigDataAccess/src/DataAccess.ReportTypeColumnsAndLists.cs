/*
 * Reads and changes report configuration rows through Entity Framework 6, opening a new
 * ReportConfigContext2005 for every call and mapping entities to DTOs with the static AutoMapper
 * Mapper. Most methods use the class's connectionString field; TestConnection and DoesDbExist use
 * the string passed to them. DeleteRTColumn removes a column's links to one report type, child
 * rows first, and saves everything in one SaveChanges. The other methods list columns, groups,
 * employees and retention periods, update a task, find a task's last run date or check the
 * database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ReportingConfig.DataAccess.EF6.DbModel2005;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using Gurock.SmartInspect;
using System.Data.Entity;
using System.Security;

namespace ReportingConfig.DataAccess
{
    public partial class DataAcces : IDataAccess
    {
        /// <summary>
        /// The Column row itself stays; only its position, custom positions, names, aliases and
        /// task links for this report type are removed. A single SaveChanges at the end means a
        /// failure leaves none of these changes stored.
        /// </summary>
        public void DeleteRTColumn(int reportTypeId, int columnId)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var column = context.Columns.FirstOrDefault(c => c.Column_ID == columnId);
                // Logging happens before the null check, so an unknown column id is logged with a
                // null object.
                SiAuto.Main.LogObject("Deleting column from DeleteRTColumn call for reportType " + reportTypeId, column);

                // An unknown column id changes nothing.
                if (column == null)
                    return;

                var colPosition =
                    context.ColumnPositions.FirstOrDefault(
                        cp => cp.ReportType_ID == reportTypeId && cp.Column_ID == columnId);
                if (colPosition != null)
                {
                    // Custom positions reference the column position, so they are removed before
                    // it.
                    foreach (
                        var customPos in
                            context.CustomPositions.Where(cp => cp.ColumnPosition_ID == colPosition.ColumnPosition_ID)
                                .ToList())
                    {
                        context.CustomPositions.Remove(customPos);
                    }

                    // This closes the gap left by the removed column. For example, with positions
                    // 1 to 5 and position 3 removed, 4 becomes 3 and 5 becomes 4. The list is
                    // built before the loop changes any position.
                    foreach (var cp in context.ColumnPositions.Where(c => c.ReportType_ID == reportTypeId && c.Position > colPosition.Position).ToList())
                    {
                        cp.Position--;
                    }
                    context.ColumnPositions.Remove(colPosition);
                }

                // Each name's aliases are removed before the name they point to.
                foreach (var colName in context.ColumnNames.Where(cn => cn.ReportType_ID == reportTypeId && cn.Column_ID == columnId).ToList())
                {
                    foreach (var alias in context.Aliases.Where(a => a.ColumnName_ID == colName.ColumnName_ID).ToList())
                    {
                        context.Aliases.Remove(alias);
                    }
                    context.ColumnNames.Remove(colName);
                }

                // Tasks whose report config has this report type drop the column from their
                // Columns collection. The id check skips tasks that never had it.
                foreach (var task in context.Tasks.Where(t => t.ReportConfig.ReportType_ID == reportTypeId).ToList())
                {
                    if (task.Columns.Select(c => c.Column_ID).ToList().Contains(columnId))
                    {
                        task.Columns.Remove(column);
                    }
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// Returns every column not yet placed in the report type. The GroupJoin yields the
        /// Column_ID of every position row, so the ids excluded are the ids of those positions. For
        /// example, with columns 1 to 4 and positions for columns 2 and 4, columns 1 and 3 are
        /// returned.
        /// </summary>
        public List<ColumnDto> GetAllAvailableRTColumns(int reportTypeId)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                List<Column> allCols = context.Columns.ToList();
                List<ColumnPosition> reportTypeCols = context.ColumnPositions.Where(cp => cp.ReportType_ID == reportTypeId).ToList();
                List<int> notAvailableColsIds = reportTypeCols.GroupJoin(allCols, colPos => colPos.Column_ID,
                        col => col.Column_ID, (colPos, cols) => colPos.Column_ID).ToList();

                List<Column> availableCols = allCols.Where(c => !notAvailableColsIds.Contains(c.Column_ID)).ToList();

                return Mapper.Map<List<Column>, List<ColumnDto>>(availableCols.ToList());
            }
        }

        /// <summary>
        /// Counts every Column row, regardless of report type.
        /// </summary>
        public Int32 GetSupportedColumnCount()
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                return context.Columns.Count();
            }
        }

        /// <summary>
        /// The stored connection string is set from connString only if none is stored yet. The test
        /// itself always runs against connString.
        /// </summary>
        public bool TestConnection(string connString)
        {
            if (String.IsNullOrEmpty(connectionString))
			{
				SetConnectionString(connString);
			}
			
            using (var context = new ReportConfigContext2005(connString))
            {
                // This query runs outside the try, so an error while reading is thrown to the
                // caller rather than turning into false.
                List<SchemaVersion> schemaList = context.SchemaVersions.ToList();

                // Writing LastAccess on the last schema version row and saving proves that writes
                // work. An empty table makes Last() throw, and the method returns false.
                try
                {
                    schemaList.Last().LastAccess = DateTime.Now;
                    context.SaveChanges();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Checks with EF's Database.Exists against the given string, not the stored one.
        /// </summary>
        public bool DoesDbExist(string connString)
        {
            using (var context = new ReportConfigContext2005(connString))
            {
                return context.Database.Exists();
            }
        }

        /// <summary>
        /// Empty string if the task is missing, has no call histories, its newest history has no
        /// runs or the newest CallDate is null.
        /// </summary>
        public string GetLastExecutionDate(int taskId)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                string lastCallDate = string.Empty;
                var task = context.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
                if (task != null)
                {
                    // The newest history is the one with the highest CallHistory_ID. Within it,
                    // the newest run is the one with the highest Run_ID.
                    var callHistory =
                        task.CallHistories.OrderByDescending(ch => ch.CallHistory_ID).ToList();
                    if (callHistory.Any())
                    {
                        lastCallDate =
                            callHistory.First()
                                .Runs.OrderByDescending(r => r.Run_ID)
                                .Select(r => r.CallDate)
                                .FirstOrDefault() ?? string.Empty;
                    }


                }

                return lastCallDate;
            }
        }

        /// <summary>
        /// Overwrites the task's fields in place. An unknown taskId saves nothing.
        /// </summary>
        public void UpdateTask(int taskId, int languageId, string taskName, DateTime? creationDate, string range, int rangeCode, string emails,
            string pdfTemplate, string htmlTemplate, System.Security.SecureString pdfPassword, bool withCharts, string taskEmailSubject, string customNamePrefix,
            int intervalValue, int retentionPeriodTime, bool withLegend, bool dataProtectionDelete, bool joinTransferredCalls)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                Task task = context.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
                if (task != null)
                {
                    task.Name = taskName;
                    task.CreationDate = creationDate;
                    task.Range = range;
                    task.RangeCode = rangeCode;
                    task.TaskEmailSubject = taskEmailSubject;
                    // Null or empty stays as given. Otherwise each emailSeparator[0] becomes a
                    // comma and trailing commas and spaces are trimmed. If the separator were ';',
                    // "a@x;b@y; " would become "a@x,b@y".
                    task.TaskEmails = string.IsNullOrEmpty(emails) ? emails : emails.Replace(emailSeparator[0], ',').TrimEnd(new char[] { ',', ' ' });
                    task.Language_ID = languageId;
                    task.PDFTemplate = pdfTemplate;
                    task.HTMLTemplate = htmlTemplate;
                    // A null password keeps the stored value. Otherwise the stored value is
                    // replaced with the output of SecurePasswodToBase64.
                    task.PDFPassword = pdfPassword != null ? SecurePasswodToBase64(pdfPassword) : task.PDFPassword;
                    task.WithCharts = withCharts;
                    task.CustomNamePrefix = customNamePrefix;
                    task.IntervalValue = intervalValue;
                    // A negative retention period keeps the current value; zero or more overwrites
                    // it.
                    task.RetentionPeriodTime = retentionPeriodTime < 0 ? task.RetentionPeriodTime : retentionPeriodTime;
                    task.WithLegend = withLegend;
                    task.DataProtectionDelete = dataProtectionDelete;
                    task.JoinTransferredCalls = joinTransferredCalls;

                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Removes only the link between the report config and the language with ID 1. The Language
        /// row stays. Nothing happens if either row is missing.
        /// </summary>
        public void RemoveDefaultLanguage(int reportId)
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                ReportConfig rc = context.ReportConfigs.FirstOrDefault(r => r.ReportConfig_ID == reportId);
                Language language = context.Languages.FirstOrDefault(l => l.Language_ID == 1);
                if (rc != null &&
                    language != null)
                {
                    rc.Languages.Remove(language);
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Returns non-deleted report configs with ReportType loaded eagerly. For a report type
        /// that has a Parent, the DTO's Type becomes "Parent (Child)".
        /// </summary>
        public List<ReportConfigDto> GetAllReportConfigs()
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                var allReportConfigs =
                    context.ReportConfigs
                    .Where(r => !r.Deleted)
                    .Include(r => r.ReportType)
                    .ToList();

                var allReportConfigsDto = Mapper.Map<List<ReportConfig>, List<ReportConfigDto>>(allReportConfigs);
                foreach (var reportConfig in allReportConfigs)
                {
                    if (reportConfig != null)
                    {
                        if (reportConfig.ReportType.Parent != null)
                        {
                            // First throws if no report type has the Parent id.
                            var parent = context.ReportTypes.First(rt => rt.ReportType_ID == reportConfig.ReportType.Parent);
                            // The DTO is matched by ReportConfig_ID. For example, parent Type
                            // "Calls" and DTO Type "Inbound" give "Calls (Inbound)".
                            allReportConfigsDto.Where(mr => mr.ReportConfig_ID == reportConfig.ReportConfig_ID).FirstOrDefault().Type = parent.Type + " (" + allReportConfigsDto.Where(mr => mr.ReportConfig_ID == reportConfig.ReportConfig_ID).FirstOrDefault().Type + ")";
                        }
                    }
                }
                return allReportConfigsDto;
            }
        }

		/// <summary>
		/// Returns every group, with none marked as selected.
		/// </summary>
		public List<VelvodexGroupDto> GetAllVelvodexGroups()
		{
			using (var context = new ReportConfigContext2005(connectionString))
			{
				return Mapper.Map<List<VelvodexGroup>, List<VelvodexGroupDto>>(context.VelvodexGroups.ToList());
			}
		}

		/// <summary>
		/// Maps every group, then marks the ones linked to reportID. This takes two queries on the
		/// same context.
		/// </summary>
		public List<VelvodexGroupDto> GetAllVelvodexGroups(int reportID)
		{
			using (var context = new ReportConfigContext2005(connectionString))
			{
				List<VelvodexGroupDto> list = Mapper.Map<List<VelvodexGroup>, List<VelvodexGroupDto>>(context.VelvodexGroups.ToList());
				// Ids of groups whose ReportConfigs include reportID.
				List<int> selectedItems = context.VelvodexGroups.Where(sg => sg.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportID)).Select(sg => sg.VelvodexGroup_ID).ToList();
				foreach (var dto in list)
				{
					if (selectedItems.Contains(dto.VelvodexGroup_ID))
					{
						dto.SetSelected(true);
					}
				}
				return list;
			}
		}

        public List<EmployeeDto> GetAllEmployees()
		{
			using (var context = new ReportConfigContext2005(connectionString))
			{
			    return
			        Mapper.Map<List<DataProtectionEmployee>, List<EmployeeDto>>(
			            context.DataProtectionEmployees.ToList());
			}
		}

        /// <summary>
        /// Same approach as the group overload: all employees are mapped, then those linked to
        /// reportID get SetSelected(true).
        /// </summary>
        public List<EmployeeDto> GetAllEmployees(int reportID)
		{
			using (var context = new ReportConfigContext2005(connectionString))
			{
				List<EmployeeDto> list = Mapper.Map<List<DataProtectionEmployee>, List<EmployeeDto>>(context.DataProtectionEmployees.ToList());
				List<int> selectedItems = context.DataProtectionEmployees.Where(e => (e.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportID))).Select(e => e.DataProtectionEmployees_ID).ToList();
				foreach (var dto in list)
				{
					if (selectedItems.Contains(dto.DataProtectionEmployees_ID))
					{
						dto.SetSelected(true);
					}
				}
				return list;
			}
		}

        /// <summary>
        /// Each retention period row is mapped to a DatabaseDto.
        /// </summary>
        public List<DatabaseDto> GetAllDatabases()
        {
            using (var context = new ReportConfigContext2005(connectionString))
            {
                return
                    Mapper.Map<List<DataProtectionRetentionPeriod>, List<DatabaseDto>>(
                        context.DataProtectionRetentionPeriods.ToList());
            }
        }
    }
}

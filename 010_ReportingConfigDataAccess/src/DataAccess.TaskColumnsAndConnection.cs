using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Security;
using AutoMapper;
using ReportingConfig.DataAccess.DbModel2005;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using LanguageDto = ReportingConfig.ModelsAndContracts.ModelsDto.LanguageDto;


namespace ReportingConfig.DataAccess
{
    using Generics;

    public partial class DataAcces : IDataAccess
    {
        /// <summary>
        /// Method that gets the task data from the data base.
        /// </summary>
        /// <param name="taskId">ID associated to the requested task object.</param>
        /// <returns></returns>
        public TaskDto GetTask(int taskId)
        {
            using (var sqlConnection = new ReportConfigContext2005(connectionString))
            {
                var dbTask = sqlConnection.Tasks.FirstOrDefault(t => t.Task_ID == taskId);

                if (dbTask != null)
                {
                    // Mapping happens while the context is still open, so any navigation the map
                    // reads can still load.
                    TaskDto taskDto = Mapper.Map<Task, TaskDto>(dbTask);

                    return taskDto;
                }
                // Null means no task has this ID.
                return null;
            }
        }

        /// <summary>
        /// Method to retrieve from database the Language object corresponding to the Id.
        /// </summary>
        /// <param name="languageId">ID of the requested Language.</param>
        /// <returns></returns>
        public LanguageDto GetLanguage(int languageId)
        {
            using (var sqlConnection = new ReportConfigContext2005(connectionString))
            {
                var dbLanguage = sqlConnection.Languages.FirstOrDefault(l => l.Language_ID == languageId);

                if (dbLanguage != null)
                {

                    LanguageDto languageDto = Mapper.Map<Language, LanguageDto>(dbLanguage);

                    return languageDto;
                }
                // Null means no language has this ID.
                return null;
            }
        }

        /// <summary>
        /// Returns a list with all the runs of a given ORA session
        /// </summary>
        /// <param name="sessionId">ID of the session</param>
        /// <returns>the list of runs made in a session</returns>
        public List<RunDto> GetAllRuns(int sessionId)
        {
            using (var sqlConnection = new ReportConfigContext2005(connectionString))
            {
                // The session ID is matched against CallHistory_ID. Runs come back newest first,
                // by Run_ID.
                var dbRuns = (from r in sqlConnection.Runs
                              where r.CallHistory_ID == sessionId
                              orderby r.Run_ID descending
                              select r).ToList();

                return Mapper.Map<List<ReportingConfig.DataAccess.DbModel2005.Run>, List<RunDto>>(dbRuns);
            }
        }

        /// <summary>
        /// Method that gets the report type columns in all languages (DB model: it will return a list of ColumnNames)
        /// </summary>
        /// <param name="reportTypeID">Report Type ID associated to the requested columns.</param>
        /// <returns></returns>
        public List<ColumnDto> GetAllReportTypeColumns(int reportTypeID, int languageID)
        {
            using (var sqlConnection = new ReportConfigContext2005(connectionString))
            {
                var dbColumnNames = (from col in sqlConnection.ColumnNames
                                     where col.ReportType_ID == reportTypeID && col.Language_ID == languageID
                                     orderby col.Column_ID
                                     select col).ToList();

                // Positions are filtered by report type only, while names are also filtered by
                // language. Both lists are sorted by Column_ID.
                var dbColumnPositions = (from col in sqlConnection.ColumnPositions
                                         where col.ReportType_ID == reportTypeID
                                         orderby col.Column_ID
                                         select col).ToList();

                List<ColumnDto> colDto = Mapper.Map<List<ColumnName>, List<ColumnDto>>(dbColumnNames);
                List<int> positions = (from tcp in dbColumnPositions select tcp.Position).ToList();

                // Positions are matched to names by Column_ID. For example, names for columns
                // 3, 5 and 9 with positions 2, 0 and 1 come back ordered 5, 9, 3.
                int i = 0;
                foreach (ColumnDto c in colDto)
                {
                    int columnId = dbColumnNames[i++].Column_ID;
                    c.Position = dbColumnPositions.First(p => p.Column_ID == columnId).Position;
                }

                return colDto.OrderBy(c => c.Position).ToList();
            }
        }

        /// <summary>
        /// Changes the Name of a column for a certain language and report type.
        /// </summary>
        /// <param name="reportTypeId">ID of the Report Type</param>
        /// <param name="languageId">ID of the language in which to change the name</param>
        /// <param name="columnId">ID of the column</param>
        /// <param name="columnName">New Name</param>
        public void ChangeRTColumnName(int reportTypeId, int languageId, int columnId, string columnName)
        {
            using (var sqlConnection = new ReportConfigContext2005(connectionString))
            {
                var dbCol = sqlConnection.ColumnNames.FirstOrDefault(cn => cn.ReportType_ID == reportTypeId && cn.Language_ID == languageId && cn.Column_ID == columnId);

                // If no name row matches, nothing is saved.
                if (dbCol != null)
                {
                    dbCol.Name = columnName;
                    sqlConnection.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Changes the Position of a certain column for a certain Report Type
        /// </summary>
        /// <param name="reportTypeId">ID of the Report Type</param>
        /// <param name="columnId">ID of the column</param>
        /// <param name="position">New Position</param>
        public void ChangeRTColumnPosition(int reportTypeId, int columnId, int position)
        {
            using (var sqlConnection = new ReportConfigContext2005(connectionString))
            {
                // Only this row changes, and other columns keep their positions, so two columns
                // can end up sharing one position.
                var dbPos = sqlConnection.ColumnPositions.FirstOrDefault(cn => cn.ReportType_ID == reportTypeId && cn.Column_ID == columnId);

                if (dbPos != null)
                {
                    dbPos.Position = position;
                    sqlConnection.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Adds a column to the list of available columns of a report type.
        /// </summary>
        /// <param name="reportTypeId">ID of the Report Type</param>
        /// <param name="columnCode">Code of the Column</param>
        /// <param name="columnName">Name of the Column</param>
        /// <param name="languagesIds">Languages in which to add the column Name</param>
        /// <param name="position">The Position of the Column</param>
        /// <returns>The ID of the new column</returns>
        public int AddRTColumn(int reportTypeId, string columnCode, string columnName, List<int> languagesIds, int position)
        {
            using (var sqlConnection = new ReportConfigContext2005(connectionString))
            {

                var dbCol = sqlConnection.Columns.FirstOrDefault(c => c.ColumnCode.Equals(columnCode, StringComparison.CurrentCultureIgnoreCase));

                // Nothing here checks for existing name or position rows for this column and
                // report type. A repeat call adds another set.
                if (dbCol != null)
                {
                    // The same name is stored for every language listed. If the list is empty,
                    // only the position row is added.
                    foreach (int i in languagesIds)
                    {
                        sqlConnection.ColumnNames.Add(new ColumnName()
                        {
                            Column_ID = dbCol.Column_ID,
                            ReportType_ID = reportTypeId,
                            Language_ID = i,
                            Name = columnName
                        });
                    }

                    sqlConnection.ColumnPositions.Add(new ColumnPosition()
                    {
                        Column_ID = dbCol.Column_ID,
                        ReportType_ID = reportTypeId,
                        Position = position
                    });

                    sqlConnection.SaveChanges();

                    return dbCol.Column_ID;
                }

                // -1 means no column has this code, and nothing was written.
                return -1;
            }
        }

        /// <summary>
        /// Updates the name a certain column has for a certain Report Type
        /// </summary>
        /// <param name="reportTypeId">ID of the Report Type</param>
        /// <param name="columnCode">Code of the Column</param>
        /// <param name="columnName">New Name of the Column</param>
        /// <param name="languagesId">ID of the language</param>
        public void UpdateRTColumnName(int reportTypeId, string columnCode, string columnName, int languagesId)
        {
            using (var sqlConnection = new ReportConfigContext2005(connectionString))
            {

                // Unlike ChangeRTColumnName, the column is found by its code, ignoring case.
                var dbCol = sqlConnection.Columns.FirstOrDefault(c => c.ColumnCode.Equals(columnCode, StringComparison.CurrentCultureIgnoreCase));

                if (dbCol != null)
                {
                    var dbColumnName = sqlConnection.ColumnNames.FirstOrDefault(cn => cn.Column_ID == dbCol.Column_ID && cn.ReportType_ID == reportTypeId && cn.Language_ID == languagesId);

                    if (dbColumnName != null)
                    {
                        dbColumnName.Name = columnName;
                        sqlConnection.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes a column from the list of available columns in a report type.
        /// </summary>
        /// <param name="reportTypeId">ID of the Report Type</param>
        /// <param name="columnId">ID of the Column</param>
        public void DeleteRTColumn(int reportTypeId, int columnId)
        {
            using (var sqlConnection = new ReportConfigContext2005(connectionString))
            {
                var dbColumn = sqlConnection.Columns.FirstOrDefault(c => c.Column_ID == columnId);

                // If the column does not exist, nothing is changed.
                if (dbColumn == null) return;

                ColumnPosition colPosition =
                    sqlConnection.ColumnPositions.FirstOrDefault(cp => cp.ReportType_ID == reportTypeId && cp.Column_ID == columnId);

                if (colPosition != null)
                {
                    // Custom positions point at this ColumnPosition row, so they are removed
                    // first. Everything is committed by the single SaveChanges at the end.
                    foreach (CustomPosition cp in sqlConnection.CustomPositions.Where(cp => cp.ColumnPosition_ID == colPosition.ColumnPosition_ID).ToList())
                    {
                        sqlConnection.CustomPositions.Remove(cp);
                    }

                    // This closes the gap left by the removed column. With positions 0 to 4 and
                    // position 2 deleted, the columns at 3 and 4 move to 2 and 3.
                    foreach (ColumnPosition cp in sqlConnection.ColumnPositions.Where(c => c.ReportType_ID == reportTypeId && c.Position > colPosition.Position).ToList())
                    {
                        cp.Position = cp.Position - 1;
                    }

                    sqlConnection.ColumnPositions.Remove(colPosition);
                }

                // Aliases refer to a ColumnName row, so they go before the name they point at.
                foreach (ColumnName colName in sqlConnection.ColumnNames.Where(cn => cn.ReportType_ID == reportTypeId && cn.Column_ID == columnId).ToList())
                {
                    foreach (Alias alias in sqlConnection.Aliases.Where(a => a.ColumnName_ID == colName.ColumnName_ID).ToList())
                    {
                        sqlConnection.Aliases.Remove(alias);
                    }
                    sqlConnection.ColumnNames.Remove(colName);
                }

                // This unlinks the column only from tasks of this report type. The Column row
                // itself is never deleted.
                foreach (Task task in sqlConnection.Tasks.Where(t => t.ReportConfig.ReportType_ID == reportTypeId).ToList())
                {
                    List<int> colsIds = (from c in task.Columns select c.Column_ID).ToList();

                    if (colsIds.Contains(columnId))
                    {
                        task.Columns.Remove(dbColumn);
                    }
                }

                sqlConnection.SaveChanges();
            }
        }

        /// <summary>
        /// Retrieves all the columns that aren't available for a certain Report Type
        /// </summary>
        /// <param name="reportTypeId">ID of the Report Type</param>
        /// <returns>Liste of columns with all the languages available</returns>
        public List<ColumnDto> GetAllAvailableRTColumns(int reportTypeId)
        {
            using (var sqlConnection = new ReportConfigContext2005(connectionString))
            {
                // All columns are loaded into memory, and the filter below runs in LINQ to
                // Objects.
                List<Column> columns = sqlConnection.Columns.ToList();

                List<ColumnPosition> colsPosAll = sqlConnection.ColumnPositions.Where(cp => cp.ReportType_ID == reportTypeId).ToList();

                // The result selector returns colPos.Column_ID whether or not a column matched.
                // The list therefore holds the ID of every column that already has a position in
                // this report type.
                List<int> notAvailableColsIds = colsPosAll.GroupJoin(columns, colPos => colPos.Column_ID,
                                                             col => col.Column_ID,
                                                             (colPos, cols) => colPos.Column_ID).ToList();

                return
                    Mapper.Map<List<Column>, List<ColumnDto>>(columns.Where(c => !notAvailableColsIds.Contains(c.Column_ID)).
                                                                  ToList());

            }
        }

        /// <summary>
        /// Retrieves the column count of support in the database.
        /// </summary>
        /// <returns></returns>
        public int GetSupportedColumnCount()
        {
            using (var dbContext = new ReportConfigContext2005(connectionString))
            {
                return dbContext.Columns.Count();
            }
        }

        /// <summary>
        /// Checks if the Db is usable
        /// </summary>
        /// <param name="connString">string used to connect to the database</param>
        /// <returns>a result of the attempt to connect to the database</returns>
        public bool TestConnection(string connString)
        {
            // Check if a connection string has been set or the entity
            // framework is already bound to a connection string.
            if (string.IsNullOrEmpty(connectionString)) SetConnectionString(connString);

            // The context uses the argument, not the stored connectionString. The stored one is
            // only filled in when it was empty.
            using (var dbContext = new ReportConfigContext2005(connString))
            {
                try
                {
                    var schemaVersion = dbContext.SchemaVersions.ToList();
                    // The test is a write: it needs update rights on SchemaVersions. With no
                    // SchemaVersions row, Last() throws and the method returns false.
                    schemaVersion.Last().LastAccess = DateTime.Now;
                    dbContext.SaveChanges();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns true if the database exists
        /// </summary>
        /// <param name="connString">The connection string</param>
        /// <returns>
        /// True if we reach the database, false otherwise
        /// </returns>
        public bool DoesDbExist(string connString)
        {
            using (var da = new ReportConfigContext2005(connString))
            {
                return da.Database.Exists();
            }
        }

        /// <summary>
        /// Returns the last execution date of a specified task.
        /// </summary>
        /// <param name="taskId">ID of the task</param>
        /// <returns></returns>
        public string GetLastExecutionDate(int taskId)
        {
            using (var sqlConnection = new ReportConfigContext2005(connectionString))
            {
                string callDate = string.Empty;

                Task task =
                    sqlConnection.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
                if (task != null)
                {
                    // The newest call history is the one with the highest CallHistory_ID. Its
                    // newest run is the one with the highest Run_ID.
                    List<CallHistory> callHistories =
                        task.CallHistories.OrderByDescending(ch => ch.CallHistory_ID).ToList();
                    if (callHistories.Any())
                    {
                        // If that call history has no runs, the date stays empty.
                        var lastRun = callHistories.First().Runs.OrderByDescending(r => r.Run_ID).FirstOrDefault();
                        if (lastRun != null) callDate = lastRun.CallDate;
                    }
                }

                // An empty string is returned when the task or its call histories are missing.
                return callDate;
            }
        }

        public void UpdateTask(int taskId, int languageId, string taskName, DateTime? creationDate, string range, int rangeCode, string emails, string pdfTemplate, string htmlTemplate, SecureString pdfPassword, bool withCharts, string taskEmailSubject, string customNamePrefix)
        {
            using (var sqlConnection = new ReportConfigContext2005(connectionString))
            {
                var dbTask = sqlConnection.Tasks.FirstOrDefault(t => t.Task_ID == taskId);

                // Every field is overwritten, including with null, so callers pass the full task
                // state.
                if (dbTask != null)
                {
                    dbTask.Name = taskName;
                    dbTask.CreationDate = creationDate;
                    dbTask.Range = range;
                    dbTask.RangeCode = rangeCode;
                    dbTask.TaskEmailSubject = taskEmailSubject;

                    // Only the first character of emailSeparator is replaced by a comma. Trailing
                    // commas and spaces are trimmed. Null or empty input is stored as given.
                    dbTask.TaskEmails = string.IsNullOrEmpty(emails) ? emails : emails.Replace(emailSeparator[0], ',').TrimEnd(new[] { ',', ' ' });
                    dbTask.Language_ID = languageId;

                    dbTask.PDFTemplate = pdfTemplate;
                    dbTask.HTMLTemplate = htmlTemplate;
                    dbTask.PDFPassword = SecurePasswodToBase64(pdfPassword);
                    dbTask.WithCharts = withCharts;
                    dbTask.CustomNamePrefix = customNamePrefix;

                    sqlConnection.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Deletes the default language available for a specified Report.
        /// </summary>
        /// <param name="reportId">ID of the Report</param>
        public void RemoveDefaultLanguage(int reportId)
        {
            using (var sqlConnection = new ReportConfigContext2005(connectionString))
            {
                var dbReportConfig = sqlConnection.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
                // Only the link from this report's Languages collection is removed. The Language
                // row stays.
                var dbLanguage = sqlConnection.Languages.FirstOrDefault(l => l.Language_ID == 1);

                // If either the report or the language is missing, nothing is saved.
                if (dbReportConfig != null && dbLanguage != null)
                {
                    dbReportConfig.Languages.Remove(dbLanguage);
                    sqlConnection.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Method that gets all the reports config.
        /// </summary>
        /// <returns></returns>
        public List<ReportConfigDto> GetAllReportConfigs()
        {
            using (var sqlConnection = new ReportConfigContext2005(connectionString))
            {
                // Reports marked Deleted are left out. ReportType is loaded eagerly so the mapping
                // can read it.
                var dbReportConfigs = (from r in sqlConnection.ReportConfigs
                                       where r.Deleted == false
                                       select r).Include(r => r.ReportType).ToList();

                return Mapper.Map<List<ReportingConfig.DataAccess.DbModel2005.ReportConfig>, List<ReportConfigDto>>(dbReportConfigs);
            }
        }

    }
}

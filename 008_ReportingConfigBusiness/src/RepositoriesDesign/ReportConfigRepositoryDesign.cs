/*
 * Supplies report configuration data from values fixed in code rather than from a data store,
 * through the IReportConfigRepository contract. Three report configs, their IDs, three report
 * types and two report positions are built fresh on each call. The configs refer to types and
 * positions only by numeric ID, so a caller resolves each config's ReportType_ID through
 * GetReportTypeById and its ReportPosition_ID through GetReportPositionById. The class has no
 * fields, so nothing passed in (such as a config given to AddReportConfig) shows up in later
 * reads, and the data-returning calls can come in any order.
 */
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using System;
using System.Collections.Generic;

namespace ReportingConfig.Business.RepositoriesDesign
{
    /// <summary>
    /// Every data-returning method constructs new DTO instances and lists per call, so a caller
    /// that edits a returned object or list changes nothing that a later call returns.
    /// </summary>
    public class ReportConfigRepositoryDesign : IReportConfigRepository
    {
        /// <summary>
        /// Returns a new list of three configs on every call. Their ReportConfig_ID values 1, 2 and
        /// 3 must stay the same set that GetAllReportConfigIDs returns. Each ReportType_ID and
        /// ReportPosition_ID must be one the lookup methods below resolve; otherwise a caller
        /// resolving it gets null.
        /// </summary>
        public List<ReportConfigDto> GetAllReportConfigs()
        {
            // Example: the first entry has ReportType_ID 2 and ReportPosition_ID 2, which
            // GetReportTypeById maps to "Velvodex Report" and GetReportPositionById maps to
            // "Bottom". The third has type 1 ("Queue Report") and position 2 ("Bottom"). The
            // second is the only entry with position 1 ("Top"). ConnectedInXSec and CanceledInXSec
            // are 4 in all three.
            return new List<ReportConfigDto>() {  new ReportConfigDto() { ReportConfig_ID = 1, ReportName = "Alle Mitarbeiter", ConnectedInXSec = 4, CanceledInXSec = 4, ReportType_ID = 2, ReportPosition_ID = 2 },
                                                  new ReportConfigDto() { ReportConfig_ID = 2, ReportName = "Chefs", ConnectedInXSec = 4, CanceledInXSec = 4, ReportType_ID = 2, ReportPosition_ID = 1 },
                                                  new ReportConfigDto() { ReportConfig_ID = 3, ReportName = "Jan Beispiel", ConnectedInXSec = 4, CanceledInXSec = 4, ReportType_ID = 1, ReportPosition_ID = 2 }};
        }

        /// <summary>
        /// Returns the IDs as a separate hard-coded list instead of projecting them from
        /// GetAllReportConfigs. Adding, removing or renumbering a config there needs the same
        /// change here, or the two results disagree.
        /// </summary>
        public List<int> GetAllReportConfigIDs()
        {
            // Same order as the configs in GetAllReportConfigs, so index i here matches the config
            // at index i there.
            return new List<int>() {1, 2, 3};
        }

        public List<VelvodexGroupDto> GetAllVelvodexGroups()
        {
            throw new NotImplementedException();
        }

        public List<VelvodexGroupDto> GetAllVelvodexGroups(int reportID)
        {
            throw new NotImplementedException();
        }

        public List<CallerFilterDto> GetAllCallerFilters(int reportID)
        {
            throw new NotImplementedException();
        }

        public List<CategoryFilterDto> GetAllCategoryFilters(int reportID)
        {
            throw new NotImplementedException();
        }

        public List<ProjectFilterDto> GetAllProjectFilters(int reportID)
        {
            throw new NotImplementedException();
        }

        public List<QueueDto> GetAllQueues(int reportID)
        {
            throw new NotImplementedException();
        }

        public List<QueueNumberDto> GetAllQueueNumbers(int reportID, int queueID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Ignores the given config and returns the same ID for every input, including null, since
        /// the parameter is never read. The config is not stored, so GetAllReportConfigs still
        /// returns only its three entries after this call.
        /// </summary>
        public int AddReportConfig(ReportConfigDto reportConfig)
        {
            // This value lies outside the IDs 1 to 3 used above, so it matches no existing config.
            // GetAllReportConfigIDs does not include it.
            return 1000000;
        }

        public ReportConfigDto GetReportConfigById(int id)
        {
            throw new NotImplementedException();
        }

        public List<ReportTypeDto> AllReportTypes()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Maps a type ID to a newly built DTO carrying the same ID: 1, 2 and 3 give "Queue
        /// Report", "Velvodex Report" and "Custom Report". Any other value, such as 0, a negative
        /// number or 4, gives null, so callers must check for null before reading Type.
        /// </summary>
        public ReportTypeDto GetReportTypeById(int reportTypeId)
        {
            if (reportTypeId == 1)
            {
                return new ReportTypeDto() { ReportType_ID = 1, Type = "Queue Report" };
            }
            if (reportTypeId == 2)
            {
                return new ReportTypeDto() { ReportType_ID = 2, Type = "Velvodex Report" };
            }
            // Each earlier branch returns, so the checks form one chain even though only this last
            // one has an else. A value reaching the else has failed all three comparisons.
            if (reportTypeId == 3)
            {
                // Type 3 resolves here although no config from GetAllReportConfigs refers to it,
                // so it is reachable only when a caller passes 3 directly.
                return new ReportTypeDto() { ReportType_ID = 3, Type = "Custom Report" };
            }
            else return null;
        }

        public List<ReportPositionDto> AllReportPositions()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Maps position ID 1 to "Top" and 2 to "Bottom", each as a new DTO carrying that ID, and
        /// every other value to null. Only 1 and 2 occur as ReportPosition_ID in
        /// GetAllReportConfigs, so each of its configs resolves to a non-null position.
        /// </summary>
        public ReportPositionDto GetReportPositionById(int reportPositionId)
        {
            if (reportPositionId == 1)
            {
                return new ReportPositionDto() { ReportPosition_ID = 1, Position = "Top" };
            }
            // Reached only when the ID is not 1; the else then catches every value other than 1
            // and 2, so for example 3 or 0 returns null.
            if (reportPositionId == 2)
            {
                return new ReportPositionDto() { ReportPosition_ID = 2, Position = "Bottom" };
            }
            else return null;
        }

        public bool UpdateReportConfig(ReportConfigDto reportConfig)
        {
            throw new NotImplementedException();
        }

        public bool DeleteReportConfig(int reportID, bool permanently)
        {
            throw new NotImplementedException();
        }

        public void AssignVelvodexGroup(int reportId, int velvodexGroupId)
        {
            throw new NotImplementedException();
        }

        public void DeassignVelvodexGroup(int reportId, int velvodexGroupId)
        {
            throw new NotImplementedException();
        }

        public void AssignCallerFilter(int reportId, int callerFilterId)
        {
            throw new NotImplementedException();
        }

        public void DeassignCallerFilter(int reportId, int callerFilterId)
        {
            throw new NotImplementedException();
        }

        public void AssignCategoryFilter(int reportId, int categoryFilterId)
        {
            throw new NotImplementedException();
        }

        public void DeassignCategoryFilter(int reportId, int categoryFilterId)
        {
            throw new NotImplementedException();
        }

        public void DeassignProjectFilter(int reportId, int projectFilterId)
        {
            throw new NotImplementedException();
        }

        public void AssignQueueNumber(int reportId, int queueId, int callNumberId)
        {
            throw new NotImplementedException();
        }

        public void DeassignQueueNumber(int reportId, int queueId, int callNumberId)
        {
            throw new NotImplementedException();
        }

        public QueueDto GetQueueById(int queueId)
        {
            throw new NotImplementedException();
        }

        public QueueDto GetQueueInReportById(int reportId, int id)
        {
            throw new NotImplementedException();
        }

        public void AssignAllQueueNumbers(int reportId, int queueId)
        {
            throw new NotImplementedException();
        }

        public void DeassignAllQueueNumbers(int reportId, int queueId)
        {
            throw new NotImplementedException();
        }

        public int AddCallerFilter(CallerFilterDto callerFitler)
        {
            throw new NotImplementedException();
        }

        public CallerFilterDto GetCallerFilterById(int id)
        {
            throw new NotImplementedException();
        }

        public void DeleteReport(int id, bool permanently)
        {
            throw new NotImplementedException();
        }

        public List<ReportTypeDto> AllReportTypes(int parentId)
        {
            throw new NotImplementedException();
        }

        public List<NumberDto> GetAllNumbers(int reportId)
        {
            throw new NotImplementedException();
        }

        public void AssignNumber(int reportId, int callNumberId)
        {
            throw new NotImplementedException();
        }

        public void DeassignNumber(int reportId, int callNumberId)
        {
            throw new NotImplementedException();
        }

        public void DeleteCallerFilter(int id)
        {
            throw new NotImplementedException();
        }

        public ProjectFilterDto GetProjectFilterById(int id)
        {
            throw new NotImplementedException();
        }

        public int AddProjectFilter(ProjectFilterDto projectFilter)
        {
            throw new NotImplementedException();
        }

        public void DeleteProjectFilter(int id)
        {
            throw new NotImplementedException();
        }

        public bool DoesDbExist(string connString)
        {
            throw new NotImplementedException();
        }

        public void SetConnectionString(string connectionString)
        {
            throw new NotImplementedException();
        }

        public void LoadDataFromVelvodexDatabase()
        {
            throw new NotImplementedException();
        }

        public List<ConnectionConfigDto> GetAllConnectionConfigs()
        {
            throw new NotImplementedException();
        }

        public void UpdateConnectionConfig(ConnectionConfigDto connectionConfig)
        {
            throw new NotImplementedException();
        }

        public void UpdateViews(string connectionType)
        {
            throw new NotImplementedException();
        }

        public void AssignDefaultLanguage(int reportId)
        {
            throw new NotImplementedException();
        }

        public int AddTrigger(int taskId, string type, string description, string status)
        {
            throw new NotImplementedException();
        }

        public int AddTask(int reportId, int languageId, string taskName, string taskEmails, string nameInTaskPlanner, DateTime? creationDate, string range, int rangeCode, string pdfTemplate, string htmlTemplate, System.Security.SecureString pdfPassword, string xmlText, bool withCharts, string taskEmailSubject, string customNamePrefix)
        {
            throw new NotImplementedException();
        }

        public List<TaskDto> GetAllTasks(int reportId)
        {
            throw new NotImplementedException();
        }

        public void UpdateTask(int taskId, int languageId, string taskName, DateTime? creationDate, string range, int rangeCode, string emails, string pdfTemplate, string htmlTemplate, System.Security.SecureString pdfPassword, bool withCharts, string taskEmailSubject, string customNamePrefix)
        {
            throw new NotImplementedException();
        }

        public List<TriggerDto> GetAllTriggers(int taskId)
        {
            throw new NotImplementedException();
        }

        public void UpdateTaskXmlText(int taskId, string xmlText)
        {
            throw new NotImplementedException();
        }

        public void DeleteTask(int taskId, bool permanently)
        {
            throw new NotImplementedException();
        }

        public List<ColumnDto> GetAllColumns(int taskId, int reportId, int languageId)
        {
            throw new NotImplementedException();
        }

        public void AssignColumn(int reportId, int columnId)
        {
            throw new NotImplementedException();
        }

        public void DeassignColumn(int reportId, int columnId)
        {
            throw new NotImplementedException();
        }

        public List<string> GetAllEmails()
        {
            throw new NotImplementedException();
        }

        public List<LanguageDto> GetAllLanguages()
        {
            throw new NotImplementedException();
        }

        public void DefineAlias(int taskId, int columnId, int reportId, int languageId, string alias)
        {
            throw new NotImplementedException();
        }

        public TaskDto DuplicateTask(int taskId)
        {
            throw new NotImplementedException();
        }

        public void AssignColumns(int taskId, List<int> columnsToAssign)
        {
            throw new NotImplementedException();
        }

        public void DeassignColumns(int taskId, List<int> columnsToDeassign)
        {
            throw new NotImplementedException();
        }

        public void ChangePosition(int taskId, int columnId, int position)
        {
            throw new NotImplementedException();
        }

        public List<HistorcialCallDto> GetAllHistoricalCalls(int reportId)
        {
            throw new NotImplementedException();
        }

        public List<HistorcialCallDto> GetTaskHistoricalCalls(int taskId)
        {
            throw new NotImplementedException();
        }

        public TaskDto GetTask(int taskId)
        {
            throw new NotImplementedException();
        }

        public LanguageDto GetLanguage(int languageId)
        {
            throw new NotImplementedException();
        }

        public List<RunDto> GetAllRuns(int sessionId)
        {
            throw new NotImplementedException();
        }

        public List<ColumnDto> GetAllReportTypeColumns(int reportTypeID, int languageID)
        {
            throw new NotImplementedException();
        }

        public void ChangeRTColumnName(int reportTypeId, int languageId, int columnId, string columnName)
        {
            throw new NotImplementedException();
        }

        public void ChangeRTColumnPosition(int reportTypeId, int columnId, int position)
        {
            throw new NotImplementedException();
        }

        public int AddRTColumn(int reportTypeId, string columnCode, string columnName, List<int> languagesIds, int position)
        {
            throw new NotImplementedException();
        }

        public void UpdateRTColumnName(int reportTypeId, string columnCode, string columnName, int languagesId)
        {
            throw new NotImplementedException();
        }

        public void DeleteRTColumn(int reportTypeId, int columnId)
        {
            throw new NotImplementedException();
        }

        public List<ColumnDto> GetAllAvailableRTColumns(int reportTypeId)
        {
            throw new NotImplementedException();
        }

        public int GetSupportedColumnCount()
        {
            throw new NotImplementedException();
        }

        public bool TestConnection(string connectionString)
        {
            throw new NotImplementedException();
        }

        public string GetLastExecutionDate(int taskId)
        {
            throw new NotImplementedException();
        }

        public List<ReportTemplateDto> GetAllReportTemplates(int reportTypeId, int templateType)
        {
            throw new NotImplementedException();
        }

        public void AddReportTemplate(string template, int type)
        {
            throw new NotImplementedException();
        }

        public string GetConnectionString()
        {
            throw new NotImplementedException();
        }

        public List<SqlServerLanguageDto> GetAllSqlServerLanguages()
        {
            throw new NotImplementedException();
        }

        public void UpdateSqlServerLanguage(SqlServerLanguageDto newSqlServerLanguage)
        {
            throw new NotImplementedException();
        }

        public MailServerDataDto GetMailServerData()
        {
            throw new NotImplementedException();
        }

        public void SetMailServerData(string server, int port, string senderAddress, bool useSsl, string username = "", string password = "")
        {
            throw new NotImplementedException();
        }

        public List<CustomFilterDto> GetAllCustomFilters(int reportId)
        {
            throw new NotImplementedException();
        }

        public int AddCustomFilter(CustomFilterDto customFilter)
        {
            throw new NotImplementedException();
        }

        public CustomFilterDto GetCustomFilterById(int id)
        {
            throw new NotImplementedException();
        }

        public List<CustomFilterFieldDto> GetAllCustomFilterFields(int reportId, int customFilterId)
        {
            throw new NotImplementedException();
        }

        public void AssignCustomFilterField(int reportId, int customFilterId, int customFilterFieldId)
        {
            throw new NotImplementedException();
        }

        public void DeassignCustomFilterField(int reportId, int customFilterId, int customFilterFieldId)
        {
            throw new NotImplementedException();
        }

        public CustomFilterDto GetCustomFilterInReportById(int reportId, int customFilterId)
        {
            throw new NotImplementedException();
        }

        public void SaveCustomFilter(CustomFilterDto customFilter)
        {
            throw new NotImplementedException();
        }

        public void DeleteCustomFilter(int id)
        {
            throw new NotImplementedException();
        }

        public void AssignAllCustomFilterFields(int reportId, int customFilterId)
        {
            throw new NotImplementedException();
        }

        public void DeassignAllCustomFilterFields(int reportId, int customFilterId)
        {
            throw new NotImplementedException();
        }

        public bool DoesUserHaveRights(string connectionString)
        {
            throw new NotImplementedException();
        }

        public int CreateLogin(string connString)
        {
            throw new NotImplementedException();
        }

        public int GetDbInstallationStatus()
        {
            throw new NotImplementedException();
        }

        public int CheckLogin(string connectionString)
        {
            throw new NotImplementedException();
        }

        public void AssignProjectFilter(int reportId, int projectFilterId)
        {
            throw new NotImplementedException();
        }
    }
}

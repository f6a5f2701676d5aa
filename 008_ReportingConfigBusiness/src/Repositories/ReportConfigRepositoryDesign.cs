/*
 * Stands in for the report-configuration repository by answering every IReportConfigRepository
 * call from fixed, in-memory data instead of a store. The class keeps no fields, so no state
 * carries between calls, calls may come in any order, and each call builds fresh objects. Report
 * configs, report types and report positions come back as hard-coded samples whose ids line up
 * with each other. The list readers for groups, employees, databases, filters, queues, numbers,
 * tasks and custom filters return new empty lists. Apart from AddReportConfig and the by-id
 * lookups for configs, types and positions, members outside those readers throw
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Security;
using ReportingConfig.DataAccess.EF6;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Contracts;

namespace ReportingConfig.Business.Repositories
{
    /// <summary>
    /// Only GetReportTypeById and GetReportPositionById read their arguments. Every other member
    /// ignores its parameters, so results never depend on which report, queue, task or session id
    /// is passed.
    /// </summary>
    public class ReportConfigRepositoryDesign : IReportConfigRepository
    {
        #region Reports

        /// <summary>
        /// Builds a new list on every call, so callers may change it without affecting later calls.
        /// The samples cover both positions and both report type ids. Type text here does not
        /// always match AllReportTypes(): ReportType_ID 2 appears as "Queue Agent Report" here but
        /// as "Velvodex Report" there.
        /// </summary>
        public List<ReportConfigDto> GetAllReportConfigs()
        {
            // Position ids 1 and 2 match the Top and Bottom entries of AllReportPositions: config
            // 2 sits at Top and configs 1, 3, 4 and 5 sit at Bottom. Type id 2 is used by configs
            // 1 and 2, and type id 1 by configs 3 to 5. Every sample uses 4 for both
            // ConnectedInXSec and CanceledInXSec.
            return new List<ReportConfigDto>
                   {
                       new ReportConfigDto
                       {
                           // ReportConfig_ID runs 1 to 5 in list order. GetReportConfigById hands
                           // back config 1's values whatever id it gets.
                           ReportConfig_ID = 1,
                           ReportName = "Alle Mitarbeiter",
                           ConnectedInXSec = 4,
                           CanceledInXSec = 4,
                           ReportType_ID = 2,
                           Type = "Queue Agent Report",
                           ReportPosition_ID = 2
                       },
                       new ReportConfigDto
                       {
                           ReportConfig_ID = 2,
                           ReportName = "Chefs",
                           ConnectedInXSec = 4,
                           CanceledInXSec = 4,
                           ReportType_ID = 2,
                           Type = "Queue Agent Report",
                           ReportPosition_ID = 1
                       },
                       new ReportConfigDto
                       {
                           ReportConfig_ID = 3,
                           ReportName = "Beispiel",
                           ConnectedInXSec = 4,
                           CanceledInXSec = 4,
                           ReportType_ID = 1,
                           Type = "Queue Report",
                           ReportPosition_ID = 2
                       },
                       new ReportConfigDto
                       {
                           ReportConfig_ID = 4,
                           ReportName = "Beispiel4",
                           ConnectedInXSec = 4,
                           CanceledInXSec = 4,
                           ReportType_ID = 1,
                           Type = "Queue Report",
                           ReportPosition_ID = 2
                       },
                       new ReportConfigDto
                       {
                           ReportConfig_ID = 5,
                           ReportName = "Beispiel5",
                           ConnectedInXSec = 4,
                           CanceledInXSec = 4,
                           ReportType_ID = 1,
                           Type = "Queue Report",
                           ReportPosition_ID = 2
                       }
                   };
        }

        /// <summary>
        /// Returns ids 1, 2 and 3 in a new list each call. Ids 4 and 5 from GetAllReportConfigs do
        /// not appear here, so code that joins the two lists on id matches only the first three
        /// configs.
        /// </summary>
        public List<int> GetAllReportConfigIDs()
        {
            return new List<int>
                   {
                       1,
                       2,
                       3
                   };
        }

        #endregion Reports

        #region Velvodex-/AD-Groups

        /// <summary>
        /// Both overloads return a new empty list, and the reportID overload ignores its argument,
        /// so callers see no groups either overall or for any report.
        /// </summary>
        public List<VelvodexGroupDto> GetAllVelvodexGroups()
        {
            return new List<VelvodexGroupDto>();
        }
        public List<VelvodexGroupDto> GetAllVelvodexGroups(int reportID)
        {
            return new List<VelvodexGroupDto>();
        }
        #endregion Velvodex-/AD-Groups

        #region Velvodex-Employees/Velvodex-Managers

        /// <summary>
        /// Same pattern as the group readers: empty for all employees and for every reportID.
        /// </summary>
        public List<EmployeeDto> GetAllEmployees()
        {
            return new List<EmployeeDto>();
        }
        public List<EmployeeDto> GetAllEmployees(int reportID)
        {
            return new List<EmployeeDto>();
        }
        #endregion Velvodex-Employees/Velvodex-Managers

        #region Velvodex-Databases

        /// <summary>
        /// Databases are empty in both overloads, so there is no real retention-period id to pass
        /// to SetDatabaseRetentionPeriod, which throws anyway.
        /// </summary>
        public List<DatabaseDto> GetAllDatabases()
        {
            return new List<DatabaseDto>();
        }
        public List<DatabaseDto> GetAllDatabases(int reportID)
        {
            return new List<DatabaseDto>();
        }
        #endregion Velvodex-Databases

        #region Caller-Filters

        /// <summary>
        /// The caller, category and project filter readers all return empty lists for any reportID.
        /// That leaves no filter id to hand to GetCallerFilterById or GetProjectFilterById, both of
        /// which throw.
        /// </summary>
        public List<CallerFilterDto> GetAllCallerFilters(int reportID)
        {
            return new List<CallerFilterDto>();
        }

        #endregion Caller-Filters

        #region Category-Filters

        public List<CategoryFilterDto> GetAllCategoryFilters(int reportID)
        {
            return new List<CategoryFilterDto>();
        }

        #endregion Category-Filters

        #region Pickup-Code

        public List<ProjectFilterDto> GetAllProjectFilters(int reportID)
        {
            return new List<ProjectFilterDto>();
        }

        #endregion Pickup-Code

        #region Queues / Call-Numbers

        /// <summary>
        /// Empty for every reportID, so no QueueDto ever comes back. GetQueueById and
        /// GetQueueInReportById therefore have no real id to be called with, and they throw in any
        /// case.
        /// </summary>
        public List<QueueDto> GetAllQueues(int reportID)
        {
            return new List<QueueDto>();
        }

        /// <summary>
        /// Ignores both reportID and queueID and always returns an empty list.
        /// </summary>
        public List<QueueNumberDto> GetAllQueueNumbers(int reportID, int queueID)
        {
            return new List<QueueNumberDto>();
        }

        #endregion Queues / Call-Numbers

        #region CRUD
        /// <summary>
        /// Returns 1000000 whatever is passed, including null, and stores nothing. A later
        /// GetAllReportConfigs or GetReportConfigById call does not show the added config.
        /// </summary>
        public int AddReportConfig(ReportConfigDto reportConfig)
        {
            return 1000000;
        }
        /// <summary>
        /// Ignores id and always builds config 1's values. Unlike the matching list entry, it does
        /// not set Type, so Type keeps whatever default ReportConfigDto gives it. For example,
        /// looking up id 5 still yields ReportName "Alle Mitarbeiter" with ReportType_ID 2.
        /// </summary>
        public ReportConfigDto GetReportConfigById(int id)
        {
            return new ReportConfigDto()
                   {
                       ReportConfig_ID = 1,
                       ReportName = "Alle Mitarbeiter",
                       ConnectedInXSec = 4,
                       CanceledInXSec = 4,
                       ReportType_ID = 2,
                       ReportPosition_ID = 2
                   };
        }

        /// <summary>
        /// Lists types 1 and 2 only. GetReportTypeById also resolves 3, so a type fetched by id may
        /// be missing from this list.
        /// </summary>
        public List<ReportTypeDto> AllReportTypes()
        {
            return new List<ReportTypeDto>
                   {
                       new ReportTypeDto {ReportType_ID = 1, Type = "Queue Report"},
                       new ReportTypeDto {ReportType_ID = 2, Type = "Velvodex Report"}
                   };
        }

        /// <summary>
        /// Matches only 1, 2 and 3 and builds a new DTO on each call, so two lookups of the same id
        /// return distinct objects. For example, 3 gives "Custom Report", while 0, 4 or a negative
        /// id falls through to null, which callers must check before reading Type.
        /// </summary>
        public ReportTypeDto GetReportTypeById(int reportTypeId)
        {
            if (reportTypeId == 1) return new ReportTypeDto { ReportType_ID = 1, Type = "Queue Report" };
            if (reportTypeId == 2) return new ReportTypeDto { ReportType_ID = 2, Type = "Velvodex Report" };
            if (reportTypeId == 3) return new ReportTypeDto { ReportType_ID = 3, Type = "Custom Report" };
            return null;
        }

        /// <summary>
        /// Positions 1 (Top) and 2 (Bottom) are the only position ids used by the config samples in
        /// GetAllReportConfigs.
        /// </summary>
        public List<ReportPositionDto> AllReportPositions()
        {
            return new List<ReportPositionDto>
                   {
                       new ReportPositionDto {ReportPosition_ID = 1, Position = "Top"},
                       new ReportPositionDto {ReportPosition_ID = 2, Position = "Bottom"}
                   };
        }

        /// <summary>
        /// Uses the same lookup scheme as GetReportTypeById: 1 and 2 map to Top and Bottom, and any
        /// other id, such as 3, returns null.
        /// </summary>
        public ReportPositionDto GetReportPositionById(int reportPositionId)
        {
            if (reportPositionId == 1) return new ReportPositionDto { ReportPosition_ID = 1, Position = "Top" };
            if (reportPositionId == 2) return new ReportPositionDto { ReportPosition_ID = 2, Position = "Bottom" };
            return null;
        }

        /// <summary>
        /// Update and delete throw NotImplementedException instead of returning false, so a caller
        /// that tests the bool result never reaches that test.
        /// </summary>
        public bool UpdateReportConfig(ReportConfigDto reportConfig)
        {
            throw new NotImplementedException();
        }
        public bool DeleteReportConfig(int reportID, bool permanently)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Every Assign and Deassign member in the class throws. No assignment can therefore change
        /// what the empty per-report lists return.
        /// </summary>
        public void AssignVelvodexGroup(int reportId, int velvodexGroupId)
        {
            throw new NotImplementedException();
        }

        public void DeassignVelvodexGroup(int reportId, int velvodexGroupId)
        {
            throw new NotImplementedException();
        }

        public void AssignEmployee(int reportId, int dataProtectionEmployees_ID)
        {
            throw new NotImplementedException();
        }

        public void DeassignEmployee(int reportId, int dataProtectionEmployees_ID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws like the assignment members, and no retention value is kept.
        /// </summary>
        public void SetDatabaseRetentionPeriod(int dataProtectionRetentionPeriod_ID, int retentionPeriod)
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

        /// <summary>
        /// The bulk queue-number variants throw just as the single AssignQueueNumber and
        /// DeassignQueueNumber do, so no path assigns numbers.
        /// </summary>
        public void AssignAllQueueNumbers(int reportId, int queueId)
        {
            throw new NotImplementedException();
        }

        public void DeassignAllQueueNumbers(int reportId, int queueId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Adding or looking up a caller filter throws, unlike AddReportConfig, which returns a
        /// fixed id.
        /// </summary>
        public int AddCallerFilter(CallerFilterDto callerFitler)
        {
            throw new NotImplementedException();
        }

        public CallerFilterDto GetCallerFilterById(int id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// DeleteReport throws in the same way as DeleteReportConfig.
        /// </summary>
        public void DeleteReport(int id, bool permanently)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Ignores parentId and returns only type 1. This list is therefore always a subset of the
        /// parameterless AllReportTypes.
        /// </summary>
        public List<ReportTypeDto> AllReportTypes(int parentId)
        {
            return new List<ReportTypeDto>
                   {
                       new ReportTypeDto {ReportType_ID = 1, Type = "Queue Report"}
                   };
        }

        /// <summary>
        /// Empty for every reportId, in line with GetAllQueueNumbers.
        /// </summary>
        public List<NumberDto> GetAllNumbers(int reportId)
        {
            return new List<NumberDto>();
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

        /// <summary>
        /// Project filter lookup, add and delete all throw, matching the caller-filter members.
        /// </summary>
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

        /// <summary>
        /// DoesDbExist throws rather than returning false, so setup code that probes the database
        /// gets an exception from this class instead of an answer.
        /// </summary>
        public bool DoesDbExist(string connString)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// No connection string is stored. GetConnectionString throws as well, so nothing set here
        /// can be read back.
        /// </summary>
        public void SetConnectionString(string connectionString)
        {
            throw new NotImplementedException();
        }

        public void LoadDataFromVelvodexDatabase()
        {
            throw new NotImplementedException();
        }

        #endregion


        /// <summary>
        /// Connection configs throw rather than returning an empty list, unlike the report-level
        /// list readers above. Callers cannot treat every GetAll member of this class alike.
        /// </summary>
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

        /// <summary>
        /// The two AddTask overloads differ only by the trailing dataProtectionDelete flag. Both
        /// throw before pdfPassword or any other argument is read.
        /// </summary>
        public int AddTask(int reportId, int languageId, string taskName, string taskEmails, string nameInTaskPlanner,
                           DateTime? creationDate, string range, int rangeCode, string pdfTemplate, string htmlTemplate,
                           SecureString pdfPassword, string xmlText, bool withCharts, string taskEmailSubject, string customNamePrefix, int intervalValue, bool withLegend, bool joinTransferredCalls)
        {
            throw new NotImplementedException();
        }

        public int AddTask(int reportId, int languageId, string taskName, string taskEmails, string nameInTaskPlanner,
                           DateTime? creationDate, string range, int rangeCode, string pdfTemplate, string htmlTemplate,
                           SecureString pdfPassword, string xmlText, bool withCharts, string taskEmailSubject, string customNamePrefix, int intervalValue, bool withLegend, bool joinTransferredCalls, bool dataProtectionDelete)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// GetAllTasks returns an empty list, while GetTask, UpdateTask and DuplicateTask throw.
        /// With this class a task list is always empty, so those members get no task id from it.
        /// </summary>
        public List<TaskDto> GetAllTasks(int reportId)
        {
            return new List<TaskDto>();
        }

        public void UpdateTask(int taskId, int languageId, string taskName, DateTime? creationDate, string range,
                               int rangeCode, string emails, string pdfTemplate, string htmlTemplate,
                               SecureString pdfPassword, bool withCharts, string taskEmailSubject, string customNamePrefix, int intervalValue, int retentionPeriodTime, bool withLegend, bool dataProtectionDelete, bool joinTransferredCalls)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws, unlike GetAllTasks, for any taskId.
        /// </summary>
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

        /// <summary>
        /// The task column readers and editors that follow throw, whatever task, report or language
        /// id is given.
        /// </summary>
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

        /// <summary>
        /// The email and language lookups throw, so no language or address choices can be filled
        /// from this class.
        /// </summary>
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

        /// <summary>
        /// Both historical-call readers throw rather than returning empty lists.
        /// </summary>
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

        /// <summary>
        /// Throws for every sessionId.
        /// </summary>
        public List<RunDto> GetAllRuns(int sessionId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The report-type column members from here through GetSupportedColumnCount all throw.
        /// </summary>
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

        /// <summary>
        /// Throws instead of reporting false, as DoesDbExist does.
        /// </summary>
        public bool TestConnection(string connectionString)
        {
            throw new NotImplementedException();
        }

        public string GetLastExecutionDate(int taskId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Template reading and adding both throw, whatever reportTypeId or templateType is given.
        /// </summary>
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

        /// <summary>
        /// The SQL Server language reader and its update both throw.
        /// </summary>
        public List<SqlServerLanguageDto> GetAllSqlServerLanguages()
        {
            throw new NotImplementedException();
        }

        public void UpdateSqlServerLanguage(SqlServerLanguageDto newSqlServerLanguage)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Mail server data can be neither read nor set, because both members throw.
        /// SetMailServerData does so before its optional credentials are used.
        /// </summary>
        public MailServerDataDto GetMailServerData()
        {
            throw new NotImplementedException();
        }

        public void SetMailServerData(string server, int port, string senderAddress, bool useSsl, string username = "", string password = "")
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns an empty list for any reportId, matching the other per-report filter readers.
        /// Every single-custom-filter member below throws.
        /// </summary>
        public List<CustomFilterDto> GetAllCustomFilters(int reportId)
        {
            return new List<CustomFilterDto>();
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

        /// <summary>
        /// The rights and login checks throw rather than returning a status, so none of these int
        /// or bool results can be inspected.
        /// </summary>
        public bool DoesUserHaveRights(string connectionString)
        {
            throw new NotImplementedException();
        }

        public int CreateLogin(string connString)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws, so no installation status code is ever produced.
        /// </summary>
        public int GetDbInstallationStatus()
        {
            throw new NotImplementedException();
        }

        public int CheckLogin(string connectionString)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws like DeassignProjectFilter and every other assignment member.
        /// </summary>
        public void AssignProjectFilter(int reportId, int projectFilterId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The last two setup members throw as well.
        /// </summary>
        public int UpdateZeroConfig()
        {
            throw new NotImplementedException();
        }

        public void CreateLinkedServer()
        {
            throw new NotImplementedException();
        }
    }
}

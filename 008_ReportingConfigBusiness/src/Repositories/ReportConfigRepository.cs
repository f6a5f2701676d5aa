/*
 * Exposes the reporting-configuration operations of IReportConfigRepository by forwarding each
 * call to one IDataAccess object that the constructor creates. Data passes straight through:
 * arguments go down unchanged and results come back unchanged, so lookups, joins and persistence
 * all happen in the data layer. Two methods add logic of their own. GetAllReportConfigIDs reduces
 * the full config list to its IDs, and AddReportConfig rejects a missing report name before
 * anything is written. Every method on an instance talks to the same data-access object, so any
 * state that object keeps, such as a connection string set through SetConnectionString, is shared
 * by all later calls on that repository.
 */
using ReportingConfig.DataAccess;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.Exceptions;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

namespace ReportingConfig.Business.Repositories
{
    /// <summary>
    /// Acts as the business-layer facade: callers depend on IReportConfigRepository and never see
    /// the data-access type. The regions only group the members; they do not change behaviour.
    /// </summary>
    public class ReportConfigRepository : IReportConfigRepository
    {
        /// <summary>
        /// This is the only state the class holds. It is readonly and assigned once in the
        /// constructor, so every method of one repository instance uses the same data-access object
        /// for its whole lifetime.
        /// </summary>
        private readonly IDataAccess _dataAccess;

        /// <summary>
        /// No constructor accepts an IDataAccess, so each new repository builds its own DataAcces
        /// and the data layer cannot be swapped in from outside.
        /// </summary>
        public ReportConfigRepository()
        {
            _dataAccess = new DataAcces();
        }

        #region ReportType_region

        /// <summary>
        /// Hands back the data layer's list object directly, without filtering or copying it here.
        /// </summary>
        public List<ReportConfigDto> GetAllReportConfigs()
        {
            return _dataAccess.GetAllReportConfigs();
        }

        /// <summary>
        /// Loads the full config objects and keeps only their IDs, in the order the data layer
        /// returned them, including any duplicates. For example, configs with IDs 3 and 7 give [3,
        /// 7], and an empty list gives an empty list. If the data layer returned null, the LINQ
        /// Select would throw ArgumentNullException.
        /// </summary>
        public List<int> GetAllReportConfigIDs()
        {
            return _dataAccess.GetAllReportConfigs().Select(r => r.ReportConfig_ID).ToList();
        }

        /// <summary>
        /// This overload and the parameterless one below call different data-layer overloads. The
        /// parentId value is passed on as given, with no check here.
        /// </summary>
        public List<ReportTypeDto> AllReportTypes(int parentId)
        {
            return _dataAccess.GetAllReportTypes(parentId);
        }

        public List<ReportTypeDto> AllReportTypes()
        {
            return _dataAccess.GetAllReportTypes();
        }

        #endregion

        #region VelvodexGroup_region

        /// <summary>
        /// Forms a pair with the reportID overload below: one asks for every group, the other asks
        /// the data layer for the groups tied to one report.
        /// </summary>
        public List<VelvodexGroupDto> GetAllVelvodexGroups()
        {
            return _dataAccess.GetAllVelvodexGroups();
        }

        public List<VelvodexGroupDto> GetAllVelvodexGroups(int reportID)
        {
            return _dataAccess.GetAllVelvodexGroups(reportID);
        }

        #endregion

        #region Employee_region

        /// <summary>
        /// The parameterless form asks for every employee. The overload after it narrows the result
        /// by report.
        /// </summary>
        public List<EmployeeDto> GetAllEmployees()
        {
            return _dataAccess.GetAllEmployees();
        }

        /// <summary>
        /// As with the Velvodex groups, the reportID overload leaves it to the data layer to answer for
        /// one report.
        /// </summary>
        public List<EmployeeDto> GetAllEmployees(int reportID)
        {
            return _dataAccess.GetAllEmployees(reportID);
        }

        #endregion

        #region Database_region

        /// <summary>
        /// Follows the same pattern as the groups and employees: one call for all databases and one
        /// call per report.
        /// </summary>
        public List<DatabaseDto> GetAllDatabases()
        {
            return _dataAccess.GetAllDatabases();
        }

        public List<DatabaseDto> GetAllDatabases(int reportID)
        {
            return _dataAccess.GetAllDatabases(reportID);
        }

        #endregion

        #region CallerFilter

        /// <summary>
        /// The filter getters here and in the next regions take only a report ID and have no
        /// parameterless variant in this class.
        /// </summary>
        public List<CallerFilterDto> GetAllCallerFilters(int reportID)
        {
            return _dataAccess.GetAllCallerFilters(reportID);
        }

        #endregion

        #region CategoryFilter

        public List<CategoryFilterDto> GetAllCategoryFilters(int reportID)
        {
            return _dataAccess.GetAllCategoryFilters(reportID);
        }

        #endregion

        #region ProjectFilter

        public List<ProjectFilterDto> GetAllProjectFilters(int reportID)
        {
            return _dataAccess.GetAllProjectFilters(reportID);
        }

        #endregion

        #region Queue

        public List<QueueDto> GetAllQueues(int reportID)
        {
            return _dataAccess.GetAllQueues(reportID);
        }

        #endregion

        #region QueueNumber

        /// <summary>
        /// Queue numbers are looked up by both report and queue. Both IDs go to the data layer in
        /// this order.
        /// </summary>
        public List<QueueNumberDto> GetAllQueueNumbers(int reportID, int queueID)
        {
            return _dataAccess.GetAllQueueNumbers(reportID, queueID);
        }

        #endregion

        #region ReportConfig_region

        /// <summary>
        /// Returns the int the data layer produces for the new config. A null reportConfig throws
        /// NullReferenceException when ReportName is read, before the data layer is reached.
        /// </summary>
        public int AddReportConfig(ReportConfigDto reportConfig)
        {
            // string.IsNullOrEmpty catches both null and "", but a name made only of spaces
            // passes. When the check fails, the exception stops the call before the data layer
            // runs, so nothing is stored.
            if (string.IsNullOrEmpty(reportConfig.ReportName))
            {
                throw new ReportNameIsEmptyException();
            }

            return _dataAccess.AddReportConfig(reportConfig);
        }

        public ReportConfigDto GetReportConfigById(int id)
        {
            return _dataAccess.GetReportConfigById(id);
        }

        public ReportTypeDto GetReportTypeById(int reportTypeId)
        {
            return _dataAccess.GetReportTypeById(reportTypeId);
        }

        public List<ReportPositionDto> AllReportPositions()
        {
            return _dataAccess.GetAllReportPositions();
        }

        public ReportPositionDto GetReportPositionById(int reportPositionId)
        {
            return _dataAccess.GetReportPositionById(reportPositionId);
        }

        /// <summary>
        /// Passes the data layer's bool result back unchanged. The name check from AddReportConfig
        /// is not applied on this path, so the DTO reaches the data layer as given.
        /// </summary>
        public bool UpdateReportConfig(ReportConfigDto reportConfig)
        {
            return _dataAccess.UpdateReportConfig(reportConfig);
        }

        /// <summary>
        /// This Assign call and the Deassign call after it form a pair. The rest of the
        /// Assign/Deassign methods in this region follow the same pattern, forwarding the report ID
        /// first and the linked item's ID second, and they return nothing.
        /// </summary>
        public void AssignVelvodexGroup(int reportId, int velvodexGroupId)
        {
            _dataAccess.AssignVelvodexGroup(reportId, velvodexGroupId);
        }

        public void DeassignVelvodexGroup(int reportId, int velvodexGroupId)
        {
            _dataAccess.DeassignVelvodexGroup(reportId, velvodexGroupId);
        }

        public void AssignEmployee(int reportId, int dataProtectionEmployees_ID)
        {
            _dataAccess.AssignEmployee(reportId, dataProtectionEmployees_ID);
        }

        public void DeassignEmployee(int reportId, int dataProtectionEmployees_ID)
        {
            _dataAccess.DeassignEmployee(reportId, dataProtectionEmployees_ID);
        }

        /// <summary>
        /// The first argument identifies a retention-period record, not a report. Both ints are
        /// forwarded in the same order.
        /// </summary>
        public void SetDatabaseRetentionPeriod(int dataProtectionRetentionPeriod_ID, int retentionPeriod)
        {
            _dataAccess.SetDatabaseRetentionPeriod(dataProtectionRetentionPeriod_ID, retentionPeriod);
        }

        public void AssignCallerFilter(int reportId, int callerFilterId)
        {
            _dataAccess.AssignCallerFilter(reportId, callerFilterId);
        }

        public void DeassignCallerFilter(int reportId, int callerFilterId)
        {
            _dataAccess.DeassignCallerFilter(reportId, callerFilterId);
        }

        public void AssignCategoryFilter(int reportId, int categoryFilterId)
        {
            _dataAccess.AssignCategoryFilter(reportId, categoryFilterId);
        }

        public void DeassignCategoryFilter(int reportId, int categoryFilterId)
        {
            _dataAccess.DeassignCategoryFilter(reportId, categoryFilterId);
        }

        public void AssignProjectFilter(int reportId, int projectFilterId)
        {
            _dataAccess.AssignProjectFilter(reportId, projectFilterId);
        }

        public void DeassignProjectFilter(int reportId, int projectFilterId)
        {
            _dataAccess.DeassignProjectFilter(reportId, projectFilterId);
        }

        /// <summary>
        /// A queue-number link is identified by three IDs. They must be passed in the order report,
        /// queue, call number, because all three are ints and the compiler cannot catch a mix-up.
        /// </summary>
        public void AssignQueueNumber(int reportId, int queueId, int callNumberId)
        {
            _dataAccess.AssignQueueNumber(reportId, queueId, callNumberId);
        }

        public void DeassignQueueNumber(int reportId, int queueId, int callNumberId)
        {
            _dataAccess.DeassignQueueNumber(reportId, queueId, callNumberId);
        }

        public QueueDto GetQueueById(int queueId)
        {
            return _dataAccess.GetQueueById(queueId);
        }

        public QueueDto GetQueueInReportById(int reportId, int queueId)
        {
            return _dataAccess.GetQueueInReportById(reportId, queueId);
        }

        /// <summary>
        /// Works on every number of one queue within one report in a single call, instead of one
        /// AssignQueueNumber call per number.
        /// </summary>
        public void AssignAllQueueNumbers(int reportId, int queueId)
        {
            _dataAccess.AssignAllQueueNumbers(reportId, queueId);
        }

        public void DeassignAllQueueNumbers(int reportId, int queueId)
        {
            _dataAccess.DeassignAllQueueNumbers(reportId, queueId);
        }

        /// <summary>
        /// Returns whatever int the data layer produces for the new caller filter. The DTO is
        /// forwarded without any field check.
        /// </summary>
        public int AddCallerFilter(CallerFilterDto callerFitler)
        {
            return _dataAccess.AddCallerFilter(callerFitler);
        }

        public CallerFilterDto GetCallerFilterById(int id)
        {
            return _dataAccess.GetCallerFilterById(id);
        }

        /// <summary>
        /// The permanently flag is passed to the data layer unchanged. How it affects the deletion
        /// is decided there, and DeleteTask follows the same pattern.
        /// </summary>
        public void DeleteReport(int id, bool permanently)
        {
            _dataAccess.DeleteReport(id, permanently);
        }

        public List<NumberDto> GetAllNumbers(int reportId)
        {
            return _dataAccess.GetAllNumbers(reportId);
        }

        public void AssignNumber(int reportId, int callNumberId)
        {
            _dataAccess.AssignNumber(reportId, callNumberId);
        }

        public void DeassignNumber(int reportId, int callNumberId)
        {
            _dataAccess.DeassignNumber(reportId, callNumberId);
        }

        public void DeleteCallerFilter(int id)
        {
            _dataAccess.DeleteCallerFilter(id);
        }

        public ProjectFilterDto GetProjectFilterById(int id)
        {
            return _dataAccess.GetProjectFilterById(id);
        }

        public int AddProjectFilter(ProjectFilterDto projectFilter)
        {
            return _dataAccess.AddProjectFilter(projectFilter);
        }

        public void DeleteProjectFilter(int id)
        {
            _dataAccess.DeleteProjectFilter(id);
        }

        /// <summary>
        /// Takes the connection string as an argument instead of using one stored earlier.
        /// TestConnection, DoesUserHaveRights, CreateLogin and CheckLogin follow the same approach.
        /// </summary>
        public bool DoesDbExist(string connString)
        {
            return _dataAccess.DoesDbExist(connString);
        }

        /// <summary>
        /// Because every method shares _dataAccess, a value set here is seen by every later call on
        /// this repository instance.
        /// </summary>
        public void SetConnectionString(string connectionString)
        {
            _dataAccess.SetConnectionString(connectionString);
        }

        public void LoadDataFromVelvodexDatabase()
        {
            _dataAccess.LoadDataFromVelvodexDatabase();
        }

        public List<ConnectionConfigDto> GetAllConnectionConfigs()
        {
            return _dataAccess.GetAllConnectionConfigs();
        }

        public void UpdateConnectionConfig(ConnectionConfigDto connectionConfig)
        {
            _dataAccess.UpdateConnectionConfig(connectionConfig);
        }

        public void UpdateViews(string connectionType)
        {
            _dataAccess.UpdateViews(connectionType);
        }

        public void AssignDefaultLanguage(int reportId)
        {
            _dataAccess.AssignDefaultLanguage(reportId);
        }

        /// <summary>
        /// This overload has no dataProtectionDelete parameter and calls the matching shorter
        /// data-layer overload. The arguments are forwarded in declaration order. Many of them
        /// share a type (strings, ints, bools), so swapped arguments still compile.
        /// </summary>
        public int AddTask(int reportId, int languageId, string taskName, string taskEmails, string nameInTaskPlanner, DateTime? creationDate, string range, int rangeCode, 
            string pdfTemplate, string htmlTemplate, SecureString pdfPassword, string xmlText, bool withCharts, string taskEmailSubject, string customNamePrefix, int intervalValue, 
            bool withLegend, bool joinTransferredCalls)
        {
            return _dataAccess.AddTask(reportId, languageId, taskName, taskEmails, nameInTaskPlanner, creationDate, range, rangeCode, pdfTemplate,
                htmlTemplate, pdfPassword, xmlText, withCharts, taskEmailSubject, customNamePrefix, intervalValue, withLegend, joinTransferredCalls);
        }

        /// <summary>
        /// This overload is identical to the one above except for the trailing dataProtectionDelete
        /// flag, which goes to the longer data-layer overload.
        /// </summary>
        public int AddTask(int reportId, int languageId, string taskName, string taskEmails, string nameInTaskPlanner, DateTime? creationDate, string range, int rangeCode, 
            string pdfTemplate, string htmlTemplate, SecureString pdfPassword, string xmlText, bool withCharts, string taskEmailSubject, string customNamePrefix, int intervalValue, 
            bool withLegend, bool joinTransferredCalls, bool dataProtectionDelete)
        {
            return _dataAccess.AddTask(reportId, languageId, taskName, taskEmails, nameInTaskPlanner, creationDate, range, rangeCode, pdfTemplate,
                htmlTemplate, pdfPassword, xmlText, withCharts, taskEmailSubject, customNamePrefix, intervalValue, withLegend, joinTransferredCalls, dataProtectionDelete);
        }

        public List<TaskDto> GetAllTasks(int reportId)
        {
            return _dataAccess.GetAllTasks(reportId);
        }

        /// <summary>
        /// The parameter order differs from AddTask: emails comes after rangeCode,
        /// retentionPeriodTime is added, and the three trailing bools run withLegend,
        /// dataProtectionDelete, joinTransferredCalls. Callers must follow this signature, not
        /// AddTask's.
        /// </summary>
        public void UpdateTask(int taskId, int languageId, string taskName, DateTime? creationDate, string range, int rangeCode, string emails,
            string pdfTemplate, string htmlTemplate, SecureString pdfPassword, bool withCharts, string taskEmailSubject, string customNamePrefix, int intervalValue,
            int retentionPeriodTime, bool withLegend, bool dataProtectionDelete, bool joinTransferredCalls)
        {
            _dataAccess.UpdateTask(taskId, languageId, taskName, creationDate, range, rangeCode, emails, pdfTemplate,
                htmlTemplate, pdfPassword, withCharts, taskEmailSubject, customNamePrefix, intervalValue, retentionPeriodTime, withLegend, dataProtectionDelete,
                joinTransferredCalls);
        }

        /// <summary>
        /// The XML text is updated through its own call. UpdateTask has no xmlText parameter, so
        /// changing it needs this method.
        /// </summary>
        public void UpdateTaskXmlText(int taskId, string xmlText)
        {
            _dataAccess.UpdateTaskXmlText(taskId, xmlText);
        }

        public void DeleteTask(int taskId, bool permanently)
        {
            _dataAccess.DeleteTask(taskId, permanently);
        }

        /// <summary>
        /// Columns are looked up by task, report and language together. All three IDs are forwarded
        /// in this order.
        /// </summary>
        public List<ColumnDto> GetAllColumns(int taskId, int reportId, int languageId)
        {
            return _dataAccess.GetAllColumns(taskId, reportId, languageId);
        }

        public void AssignColumn(int taskId, int columnId)
        {
            _dataAccess.AssignColumn(taskId, columnId);
        }

        public void DeassignColumn(int taskId, int columnId)
        {
            _dataAccess.DeassignColumn(taskId, columnId);
        }

        public List<string> GetAllEmails()
        {
            return _dataAccess.GetAllEmails();
        }

        public List<LanguageDto> GetAllLanguages()
        {
            return _dataAccess.GetAllLanguages();
        }

        public void DefineAlias(int taskId, int columnId, int reportId, int languageId, string alias)
        {
            _dataAccess.DefineAlias(taskId, columnId, reportId, languageId, alias);
        }

        public TaskDto DuplicateTask(int taskId)
        {
            return _dataAccess.DuplicateTask(taskId);
        }

        /// <summary>
        /// These are the bulk forms of AssignColumn and DeassignColumn. The list goes to the data
        /// layer as is, so how empty or duplicate entries are handled is decided there.
        /// </summary>
        public void AssignColumns(int taskId, List<int> columnsToAssign)
        {
            _dataAccess.AssignColumns(taskId, columnsToAssign);
        }

        public void DeassignColumns(int taskId, List<int> columnsToDeassign)
        {
            _dataAccess.DeassignColumns(taskId, columnsToDeassign);
        }

        /// <summary>
        /// Only forwards the position value. Any range check or shifting of other columns is left
        /// to the data layer.
        /// </summary>
        public void ChangePosition(int taskId, int columnId, int position)
        {
            _dataAccess.ChangePosition(taskId, columnId, position);
        }

        /// <summary>
        /// Historical calls can be fetched per report here or per task in the next method.
        /// </summary>
        public List<HistorcialCallDto> GetAllHistoricalCalls(int reportId)
        {
            return _dataAccess.GetAllHistoricalCalls(reportId);
        }

        public List<HistorcialCallDto> GetTaskHistoricalCalls(int taskId)
        {
            return _dataAccess.GetTaskHistoricalCalls(taskId);
        }

        public TaskDto GetTask(int taskId)
        {
            return _dataAccess.GetTask(taskId);
        }

        public LanguageDto GetLanguage(int languageId)
        {
            return _dataAccess.GetLanguage(languageId);
        }

        public List<RunDto> GetAllRuns(int sessionId)
        {
            return _dataAccess.GetAllRuns(sessionId);
        }

        /// <summary>
        /// The RT methods below work on columns of a report type, not of a task. Most take the
        /// report type ID first.
        /// </summary>
        public List<ColumnDto> GetAllReportTypeColumns(int reportTypeID, int languageID)
        {
            return _dataAccess.GetAllReportTypeColumns(reportTypeID, languageID);
        }

        public void ChangeRTColumnName(int reportTypeId, int languageId, int columnId, string columnName)
        {
            _dataAccess.ChangeRTColumnName(reportTypeId, languageId, columnId, columnName);
        }

        public void ChangeRTColumnPosition(int reportTypeId, int columnId, int position)
        {
            _dataAccess.ChangeRTColumnPosition(reportTypeId, columnId, position);
        }

        /// <summary>
        /// Returns the int the data layer produces for the added column. The language ID list and
        /// the position are passed through without checks.
        /// </summary>
        public int AddRTColumn(int reportTypeId, string columnCode, string columnName, List<int> languagesIds, int position)
        {
            return _dataAccess.AddRTColumn(reportTypeId, columnCode, columnName, languagesIds, position);
        }

        public void UpdateRTColumnName(int reportTypeId, string columnCode, string columnName, int languagesId)
        {
            _dataAccess.UpdateRTColumnName(reportTypeId, columnCode, columnName, languagesId);
        }

        public void DeleteRTColumn(int reportTypeId, int columnId)
        {
            _dataAccess.DeleteRTColumn(reportTypeId, columnId);
        }

        public List<ColumnDto> GetAllAvailableRTColumns(int reportTypeId)
        {
            return _dataAccess.GetAllAvailableRTColumns(reportTypeId);
        }

        /// <summary>
        /// Returns the count straight from the data layer.
        /// </summary>
        public int GetSupportedColumnCount()
        {
            return _dataAccess.GetSupportedColumnCount();
        }

        public bool TestConnection(string connectionString)
        {
            return _dataAccess.TestConnection(connectionString);
        }

        /// <summary>
        /// The date comes back as a string exactly as the data layer formats it.
        /// </summary>
        public string GetLastExecutionDate(int taskId)
        {
            return _dataAccess.GetLastExecutionDate(taskId);
        }

        public List<ReportTemplateDto> GetAllReportTemplates(int reportTypeId, int templateType)
        {
            return _dataAccess.GetAllReportTemplates(reportTypeId, templateType);
        }

        public void AddReportTemplate(string template, int type)
        {
            _dataAccess.AddReportTemplate(template, type);
        }

        public string GetConnectionString()
        {
            return _dataAccess.GetConnectionString();
        }

        public List<SqlServerLanguageDto> GetAllSqlServerLanguages()
        {
            return _dataAccess.GetAllSqlServerLanguages();
        }

        public void UpdateSqlServerLanguage(SqlServerLanguageDto newSqlServerLanguage)
        {
            _dataAccess.UpdateSqlServerLanguage(newSqlServerLanguage);
        }

        public MailServerDataDto GetMailServerData()
        {
            return _dataAccess.GetMailServerData();
        }

        /// <summary>
        /// Username and password are optional, so callers can leave them out. Whatever values
        /// arrive are forwarded to the data layer unchanged.
        /// </summary>
        public void SetMailServerData(string server, int port, string senderAddress, bool useSsl, string username = "", string password = "")
        {
            _dataAccess.SetMailServerData(server, port, senderAddress, useSsl, username, password);            
        }

        public List<CustomFilterDto> GetAllCustomFilters(int reportId)
        {
            return _dataAccess.GetAllCustomFilters(reportId);
        }

        public int AddCustomFilter(CustomFilterDto customFilter)
        {
            return _dataAccess.AddCustomFilter(customFilter);
        }

        public CustomFilterDto GetCustomFilterById(int id)
        {
            return _dataAccess.GetCustomFilterById(id);
        }

        public List<CustomFilterFieldDto> GetAllCustomFilterFields(int reportId, int customFilterId)
        {
            return _dataAccess.GetAllCustomFilterFields(reportId, customFilterId);
        }

        /// <summary>
        /// Custom filter fields are addressed by report, filter and field ID, in that order, much
        /// like queue numbers.
        /// </summary>
        public void AssignCustomFilterField(int reportId, int customFilterId, int customFilterFieldId)
        {
            _dataAccess.AssignCustomFilterField(reportId, customFilterId, customFilterFieldId);
        }

        public void DeassignCustomFilterField(int reportId, int customFilterId, int customFilterFieldId)
        {
            _dataAccess.DeassignCustomFilterField(reportId, customFilterId, customFilterFieldId);
        }

        public CustomFilterDto GetCustomFilterInReportById(int reportId, int customFilterId)
        {
            return _dataAccess.GetCustomFilterInReportById(reportId, customFilterId);
        }

        public void SaveCustomFilter(CustomFilterDto customFilter)
        {
            _dataAccess.SaveCustomFilter(customFilter);
        }

        public void DeleteCustomFilter(int id)
        {
            _dataAccess.DeleteCustomFilter(id);
        }

        /// <summary>
        /// These work on all fields of one custom filter in one report at once, mirroring the
        /// queue-number calls above.
        /// </summary>
        public void AssignAllCustomFilterFields(int reportId, int customFilterId)
        {
            _dataAccess.AssignAllCustomFilterFields(reportId, customFilterId);
        }

        public void DeassignAllCustomFilterFields(int reportId, int customFilterId)
        {
            _dataAccess.DeassignAllCustomFilterFields(reportId, customFilterId);
        }

        public bool DoesUserHaveRights(string connectionString)
        {
            return _dataAccess.DoesUserHaveRights(connectionString);
        }

        public int CreateLogin(string connString)
        {
            return _dataAccess.CreateLogin(connString);
        }

        /// <summary>
        /// The status is a raw int from the data layer and is not mapped or checked here.
        /// </summary>
        public int GetDbInstallationStatus()
        {
            return _dataAccess.GetDbInstallationStatus();
        }

        public int CheckLogin(string connectionString)
        {
            return _dataAccess.CheckLogin(connectionString);
        }

        /// <summary>
        /// Takes no arguments and returns the data layer's int result unchanged.
        /// </summary>
        public int UpdateZeroConfig()
        {
            return _dataAccess.UpdateZeroConfig();
        }

        /// <summary>
        /// Takes no arguments, so it relies on whatever configuration the data-access object
        /// already holds.
        /// </summary>
        public void CreateLinkedServer()
        {
            _dataAccess.CreateLinkedServer();
        }

        #endregion
    }
}

using System.Collections.Generic;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using System;
using System.Security;

namespace ReportingConfig.ModelsAndContracts.Contracts
{
    /// <summary>
    /// Contract for all configuration storage used by the tool. Most members take plain integer ids
    /// and return DTO lists or void, so callers cannot tell from the signature whether a missing id
    /// yields null, an empty list or an exception; the implementation decides.
    /// </summary>
    public interface IReportConfigRepository
    {
        #region ReportTypes

        /// <summary>
        /// Gets all report configs defined in database
        /// </summary>
        /// <returns>Report Configs list</returns>
        List<ReportConfigDto> GetAllReportConfigs();

        /// <summary>
        /// Get report config by id.
        /// </summary>
        /// <param name="id">Id od report config to get config from</param>
        /// <returns>Report config with given id</returns>
        ReportConfigDto GetReportConfigById(int id);

        /// <summary>
        /// Add new report config to database
        /// </summary>
        /// <param name="reportConfig">Report Config to add</param>
        /// <returns>Id of the report Config</returns>
        int AddReportConfig(ReportConfigDto reportConfig);

        /// <summary>
        /// Change name fields of report config in database
        /// </summary>
        /// <param name="reportConfig">Report Config to update</param>
        /// <returns>True if successful</returns>
        bool UpdateReportConfig(ReportConfigDto reportConfig);

        /// <summary>
        /// Deletes report config. Can delete it permanently or only set as deleted
        /// </summary>
        /// <param name="id">Id of report config to delete</param>
        /// <param name="permanently">Decides if report config will be deleted completely or it will be set only as deleted</param>
        void DeleteReport(int id, bool permanently);

        #endregion

        #region ReportType

        /// <summary>
        /// Gets all report type that have parent with given id
        /// </summary>
        /// <param name="parentId">id of parent report type</param>
        /// <returns>List of report types</returns>
        List<ReportTypeDto> AllReportTypes(int parentId);

        /// <summary>
        /// Gets list of all report types
        /// </summary>
        /// <returns>List of report types</returns>
        List<ReportTypeDto> AllReportTypes();

        /// <summary>
        /// Gets report type with given id
        /// </summary>
        /// <param name="reportTypeId">id of report type to get</param>
        /// <returns>Report type with given id</returns>
        ReportTypeDto GetReportTypeById(int reportTypeId);

        #endregion

        #region ReportPosition

        /// <summary>
        /// Gets all report positions
        /// </summary>
        /// <returns>List of report positions</returns>
        List<ReportPositionDto> AllReportPositions();

        /// <summary>
        /// Gets report position with given id
        /// </summary>
        /// <param name="reportPositionId">id of report position to get</param>
        /// <returns>Report position with given id</returns>
        ReportPositionDto GetReportPositionById(int reportPositionId);

        #endregion

        #region Velvodex Groups
        /// <summary>
        /// Gets all velvodex groups
        /// </summary>
        /// <returns>List of velvodex groups</returns>
        List<VelvodexGroupDto> GetAllVelvodexGroups();

        /// <summary>
        /// Gets velvodex groups assigned to report with given id
        /// </summary>
        /// <param name="reportID">Id of report</param>
        /// <returns>List of velvodex groups</returns>
        List<VelvodexGroupDto> GetAllVelvodexGroups(int reportID);
        #endregion

        #region Employees
        /// <summary>
        /// Gets all employees
        /// </summary>
        /// <returns>List of employees</returns>
        List<EmployeeDto> GetAllEmployees();

        /// <summary>
        /// Gets employees assigned to report with given id
        /// </summary>
        /// <param name="reportID">Id of report</param>
        /// <returns>List of employees</returns>
        List<EmployeeDto> GetAllEmployees(int reportID);
        #endregion

        #region Assigning/DeassingVelvodexGroup

        /// <summary>
        /// Assigns velvodex group to report
        /// </summary>
        /// <param name="reportId">Id of report to assign velvodex group to</param>
        /// <param name="velvodexGroupId">Id of velvodex group to assign</param>
        void AssignVelvodexGroup(int reportId, int velvodexGroupId);

        #endregion

        #region Assigning/DeassingEmployee

        /// <summary>
        /// Assigns employee to report
        /// </summary>
        /// <param name="reportId">Id of report to assign employee to</param>
        /// <param name="dataProtectionEmployees_ID">Id of employee to assign</param>
        void AssignEmployee(int reportId, int dataProtectionEmployees_ID);

        /// <summary>
        /// Sets the retention period for that database
        /// </summary>
        /// <param name="dataProtectionRetentionPeriod_ID">Id of the retentionPeriod</param>
        /// <param name="retentionPeriod">time of the retention Period</param>
        void SetDatabaseRetentionPeriod(int dataProtectionRetentionPeriod_ID, int retentionPeriod);

        #endregion

        #region Databases
        /// <summary>
        /// Gets all databases
        /// </summary>
        /// <returns>List of databases</returns>
        List<DatabaseDto> GetAllDatabases();

        /// <summary>
        /// Gets databases  for report
        /// </summary>
        /// <param name="reportID">The id of the report</param>
        /// <returns>List of databases</returns>
        List<DatabaseDto> GetAllDatabases(int reportID);
        #endregion

        #region Assigning/DeassingNumber

        /// <summary>
        /// Deassigns velvodex group from report
        /// </summary>
        /// <param name="reportId">Id of report to deassign velvodex group from</param>
        /// <param name="velvodexGroupId">Id of velvodex group to deassign</param>
        void DeassignVelvodexGroup(int reportId, int velvodexGroupId);

        /// <summary>
        /// Deassigns employee from report
        /// </summary>
        /// <param name="reportId">Id of report to deassign employee from</param>
        /// <param name="dataProtectionEmployees_ID">Id of employee to deassign</param>
        void DeassignEmployee(int reportId, int dataProtectionEmployees_ID);

        #endregion

        #region CallerFilters

        /// <summary>
        /// Gets all caller filters assigned to report with given id
        /// </summary>
        /// <param name="reportID">Id of report</param>
        /// <returns>List of callerfilters</returns>
        List<CallerFilterDto> GetAllCallerFilters(int reportID);

        /// <summary>
        /// Gets all caller filter
        /// </summary>
        /// <param name="id">Caller filter id</param>
        /// <returns>Caller filter object</returns>
        CallerFilterDto GetCallerFilterById(int id);
        #endregion

        #region Assigning/DeassingCallerFilter

        /// <summary>
        /// Assign caller filter to report
        /// </summary>
        /// <param name="reportId">Id of report to assign caller filter to</param>
        /// <param name="callerFilterId">Id of caller filter to assign to report</param>
        void AssignCallerFilter(int reportId, int callerFilterId);

        /// <summary>
        /// Deassign caller filter to report
        /// </summary>
        /// <param name="reportId">Id of report to deassign caller filter from</param>
        /// <param name="callerFilterId">Id of caller filter to deassign from report</param>
        void DeassignCallerFilter(int reportId, int callerFilterId);

        /// <summary>
        /// Adds new caller filter to database
        /// </summary>
        /// <param name="callerFitler">Caller filer to add</param>
        /// <returns>Id of inserted caller filter</returns>
        int AddCallerFilter(CallerFilterDto callerFitler);

        /// <summary>
        /// Delete caller filter with given id
        /// </summary>
        /// <param name="id">Id of caller filter to delete</param>
        void DeleteCallerFilter(int id);
        #endregion

        #region CategoryFilters

        /// <summary>
        /// Gets all category filter assigned to report
        /// </summary>
        /// <param name="reportID">Id of report</param>
        /// <returns>List of category filters</returns>
        List<CategoryFilterDto> GetAllCategoryFilters(int reportID);

        #endregion

        #region Assigning/DeassingCategoryFilter

        /// <summary>
        /// Assign category filter to report
        /// </summary>
        /// <param name="reportId">Id of report to assign project filter to</param>
        /// <param name="categoryFilterId">Id of category filter to assign to report</param>
        void AssignCategoryFilter(int reportId, int categoryFilterId);

        /// <summary>
        /// Deassign category filter to report
        /// </summary>
        /// <param name="reportId">Id of report to deassign project filter from</param>
        /// <param name="categoryFilterId">Id of project filter to deassign from report</param>
        void DeassignCategoryFilter(int reportId, int categoryFilterId);

        #endregion

        #region ProjectFilters

        /// <summary>
        /// Gets all project filter assigned to report
        /// </summary>
        /// <param name="reportID">Id of report</param>
        /// <returns>List of project filters</returns>
        List<ProjectFilterDto> GetAllProjectFilters(int reportID);

        #endregion

        #region Assigning/DeassingProjectFilter

        /// <summary>
        /// Assign project filter to report
        /// </summary>
        /// <param name="reportId">Id of report to assign project filter to</param>
        /// <param name="projectFilterId">Id of project filter to assign to report</param>
        void AssignProjectFilter(int reportId, int projectFilterId);

        /// <summary>
        /// Deassign project filter to report
        /// </summary>
        /// <param name="reportId">Id of report to deassign project filter from</param>
        /// <param name="projectFilterId">Id of project filter to deassign from report</param>
        void DeassignProjectFilter(int reportId, int projectFilterId);

        #endregion

        /// <summary>
        /// Returns the project filter with the given id. It sits outside the ProjectFilters region
        /// but belongs with AddProjectFilter and DeleteProjectFilter below.
        /// </summary>
        ProjectFilterDto GetProjectFilterById(int id);
        
        /// <summary>
        /// Adds new project filter to database
        /// </summary>
        /// <param name="projectFilter">Project filter to add</param>
        /// <returns>Id of inserted project filter</returns>
        int AddProjectFilter(ProjectFilterDto projectFilter);

        /// <summary>
        /// Delete project filter with given id
        /// </summary>
        /// <param name="id">Id of project filter to delete</param>
        void DeleteProjectFilter(int id);

        #region Queues

        /// <summary>
        /// Get all queues assigned to report "reportID".
        /// If reportTypeId is not 6 (SARIB)returns slot "queues Id"
        /// if reportTypeId is 6(SARIB) returns Project Number.
        /// </summary>
        /// <param name="reportID">Id of report</param>
        /// <returns>List of QueueDto</returns>
        List<QueueDto> GetAllQueues(int reportID);

        #endregion

        #region QueueNumbers

        /// <summary>
        /// Get all queue numbers assigned to report "reportID" and queue "queueID"
        /// </summary>
        /// <param name="reportID">Id of report</param>
        /// <param name="queueID">Id of queue - slot id or project id(if report type is 6-SARIB)</param>
        /// <returns>List of QueueNumberDto</returns>
        List<QueueNumberDto> GetAllQueueNumbers(int reportID, int queueID);

        #endregion

        #region Assigning/DeassingQueueNumber

        /// <summary>
        /// Assign queue number to report
        /// </summary>
        /// <param name="reportId">Id of report to assign queue number to</param>
        /// <param name="queueId">Id of queue (slot or project id)</param>
        /// <param name="callNumberId">Id of number to deassign from report</param>
        void AssignQueueNumber(int reportId, int queueId, int callNumberId);

        /// <summary>
        /// Deassign queue number from report
        /// </summary>
        /// <param name="reportId">Id of report to deassign queue number from</param>
        /// <param name="queueId">Id of queue (slot or project id) to deassign from report</param>
        /// <param name="callNumberId">Id of number to deassign from report</param>
        void DeassignQueueNumber(int reportId, int queueId, int callNumberId);

        #endregion

        /// <summary>
        /// Looks up a queue by id alone, with no report context. GetQueueInReportById is the
        /// variant scoped to one report.
        /// </summary>
        QueueDto GetQueueById(int queueId);
        
        /// <summary>
        /// Looks up a queue as seen within one report. Per the GetAllQueues summary, the queue id
        /// means a slot id or a project id depending on the report type, so both ids are needed to
        /// read it correctly.
        /// </summary>
        QueueDto GetQueueInReportById(int reportId, int queueId);
        
        /// <summary>
        /// Assign all queue numbers.
        /// If report type is SHR (2) and queueId = -1, all numbers will be assigned as unassigned,
        /// i.e. numbers that are not assigned to any queue.
        /// </summary>
        /// <param name="reportId">Id of report</param>
        /// <param name="queueId">Id of queue (slot or project id) to deassign from report</param>
        void AssignAllQueueNumbers(int reportId, int queueId);

        /// <summary>
        /// Counterpart of AssignAllQueueNumbers for the same report and queue pair. The queueId has
        /// the same slot-or-project meaning as in the single-number methods.
        /// </summary>
        void DeassignAllQueueNumbers(int reportId, int queueId);

        #region Numbers

        /// <summary>
        /// Get all numbers that are assigned to report "reportId"
        /// </summary>
        /// <param name="reportId">Id of report</param>
        List<NumberDto> GetAllNumbers(int reportId);

        #endregion

        #region Assigning/DeassingNumber

        /// <summary>
        /// Assign number to report
        /// </summary>
        /// <param name="reportId">Id of report to assign number to</param>
        /// <param name="callNumberId">Id of number to deassign from report</param>
        void AssignNumber(int reportId, int callNumberId);

        /// <summary>
        /// Deassign number from report
        /// </summary>
        /// <param name="reportId">Id of report to deassign number from</param>
        /// <param name="callNumberId">Id of number to deassign from report</param>
        void DeassignNumber(int reportId, int callNumberId);

        #endregion

        #region ConnectionConfig

        /// <summary>
        /// Gets all connection configs defined in database
        /// </summary>
        /// <returns>Connection config list</returns>
        List<ConnectionConfigDto> GetAllConnectionConfigs();

        /// <summary>
        /// Updates Connection Config in database
        /// </summary>
        void UpdateConnectionConfig(ConnectionConfigDto connectionConfig);

        /// <summary>
        /// Takes the connection type as a string rather than an id, so callers must pass the exact
        /// text the implementation expects.
        /// </summary>
        void UpdateViews(string connectionType);

        /// <summary>
        /// Tests if connection is successfull
        /// </summary>
        /// <param name="connectionString">Connectionstring to test</param>
        /// <returns>If connection test is successful</returns>
        bool TestConnection(string connectionString);

        /// <summary>
        /// Checks if Database with given name exists
        /// </summary>
        /// <param name="connString">Connection string</param>
        /// <returns>If database with give name exists</returns>
        bool DoesDbExist(string connString);

        #endregion

        /// <summary>
        /// Sets the connection string the repository works against. Calls made before this depend
        /// on whatever connection the implementation starts with.
        /// </summary>
        void SetConnectionString(string connectionString);

        /// <summary>
        /// Loads data from velvodex database (560) admin to database configuration db
        /// </summary>
        void LoadDataFromVelvodexDatabase();

        #region Language

        /// <summary>
        /// Returns a single language by id. GetAllLanguages lists the ids that are valid here and
        /// in the task methods.
        /// </summary>
        LanguageDto GetLanguage(int languageId);

        /// <summary>
        /// Assigns report deafult language
        /// </summary>
        /// <param name="reportId">Id of report to assign language to</param>
        void AssignDefaultLanguage(int reportId);

        /// <summary>
        /// Lists the languages whose ids are accepted by the languageId parameters of the task,
        /// column and alias methods.
        /// </summary>
        List<LanguageDto> GetAllLanguages();

        #endregion

        #region Task
        

        /// <summary>
        /// Reads one task by id. The AddTask and UpdateTask parameters mirror the fields a task
        /// carries.
        /// </summary>
        TaskDto GetTask(int taskId);

        /// <summary>
        /// Overload without dataProtectionDelete. The remaining parameters are in the same order as
        /// the longer overload, so a call can move between the two by appending that last flag. The
        /// PDF password is passed as a SecureString rather than plain text.
        /// </summary>
        int AddTask(
            int reportId,
            int languageId,
            string taskName,
            string taskEmails,
            string nameInTaskPlanner,
            DateTime? creationDate,
            string range,
            int rangeCode,
            string pdfTemplate,
            string htmlTemplate,
            SecureString pdfPassword,
            string xmlText,
            bool withCharts,
            string taskEmailSubject,
            string customNamePrefix,
            int intervalValue,
            bool withLegend,
            bool joinTransferredCalls);

        /// <summary>
        /// Full overload, which also takes dataProtectionDelete as the final argument. Returns the
        /// id of the new task, which the column, alias and history methods take as taskId.
        /// </summary>
        int AddTask(
            int reportId,
            int languageId,
            string taskName,
            string taskEmails,
            string nameInTaskPlanner,
            DateTime? creationDate,
            string range,
            int rangeCode,
            string pdfTemplate,
            string htmlTemplate,
            SecureString pdfPassword,
            string xmlText,
            bool withCharts,
            string taskEmailSubject,
            string customNamePrefix,
            int intervalValue,
            bool withLegend,
            bool joinTransferredCalls,
            bool dataProtectionDelete);

        /// <summary>
        /// Gets all tasks defined for report with given id
        /// </summary>
        /// <param name="reportId">Id of report</param>
        List<TaskDto> GetAllTasks(int reportId);

        /// <summary>
        /// Parameter order differs from AddTask: emails comes after rangeCode, there is no xmlText,
        /// retentionPeriodTime is added, and dataProtectionDelete comes before
        /// joinTransferredCalls. Positional calls copied from AddTask will not line up. The XML
        /// text is changed separately through UpdateTaskXmlText.
        /// </summary>
        void UpdateTask(
            int taskId,
            int languageId,
            string taskName,
            DateTime? creationDate,
            string range,
            int rangeCode,
            string emails,
            string pdfTemplate,
            string htmlTemplate,
            SecureString pdfPassword,
            bool withCharts,
            string taskEmailSubject,
            string customNamePrefix,
            int intervalValue,
            int retentionPeriodTime,
            bool withLegend,
            bool dataProtectionDelete,
            bool joinTransferredCalls);

        /// <summary>
        /// Replaces only the XML text of a task. UpdateTask does not take this field.
        /// </summary>
        void UpdateTaskXmlText(int taskId, string xmlText);

        /// <summary>
        /// Same two modes as DeleteReport: permanent removal, or only marking the task as deleted.
        /// </summary>
        void DeleteTask(int taskId, bool permanently);

        /// <summary>
        /// Returns the new task, not just its id, unlike AddTask.
        /// </summary>
        TaskDto DuplicateTask(int taskId);

        /// <summary>
        /// Returns plain strings, so any duplicate addresses across tasks are left for the
        /// implementation to handle.
        /// </summary>
        List<string> GetAllEmails();
        #endregion

        #region Columns

        /// <summary>
        /// Gets all columns feasible for tasks defined for report with givrn id. 
        /// Hidden report type columns are excluded here
        /// </summary>
        /// <param name="taskId">Id of task</param>
        /// <param name="reportId">Id of report</param>
        /// <param name="languageId">Language id</param>
        List<ColumnDto> GetAllColumns(int taskId, int reportId, int languageId);

        /// <summary>
        /// Single-column form of AssignColumns. Both work on task and column ids.
        /// </summary>
        void AssignColumn(int taskId, int columnId);

        void DeassignColumn(int taskId, int columnId);

        /// <summary>
        /// Unlike the other column methods, this also needs reportId and languageId, so an alias is
        /// tied to a language as well as to a task and column.
        /// </summary>
        void DefineAlias(int taskId, int columnId, int reportId, int languageId, string alias);

        /// <summary>
        /// Batch form of AssignColumn. An empty list gives nothing to assign.
        /// </summary>
        void AssignColumns(int taskId, List<int> columnsToAssign);

        void DeassignColumns(int taskId, List<int> columnsToDeassign);

        /// <summary>
        /// Moves a task column to the given position. Whether other columns shift to make room is
        /// up to the implementation.
        /// </summary>
        void ChangePosition(int taskId, int columnId, int position);
        #endregion

        #region ReportTypeColumns

        /// <summary>
        /// Columns defined on the report type itself, in the given language. This is unlike
        /// GetAllColumns, which is per task and per report.
        /// </summary>
        List<ColumnDto> GetAllReportTypeColumns(int reportTypeID, int languageID);

        /// <summary>
        /// Renames a report type column for one language only. Other languages keep their names.
        /// </summary>
        void ChangeRTColumnName(int reportTypeId, int languageId, int columnId, string columnName);

        /// <summary>
        /// Position is per report type and column. There is no language parameter, so a position
        /// applies to all languages.
        /// </summary>
        void ChangeRTColumnPosition(int reportTypeId, int columnId, int position);

        /// <summary>
        /// Creates the column once under columnCode and names it with the same columnName for each
        /// language id in languagesIds. Returns the new column id.
        /// </summary>
        int AddRTColumn(
            int reportTypeId,
            string columnCode,
            string columnName,
            List<int> languagesIds,
            int position);

        /// <summary>
        /// Identifies the column by its code, not its id, and sets the name for one language.
        /// </summary>
        void UpdateRTColumnName(int reportTypeId, string columnCode, string columnName, int languagesId);

        /// <summary>
        /// Delete report type column
        /// </summary>
        /// <param name="reportTypeId">Id of report type</param>
        /// <param name="columnId">Id of column to delete</param>
        void DeleteRTColumn(int reportTypeId, int columnId);

        /// <summary>
        /// Lists the report type columns that can still be used. GetSupportedColumnCount caps how
        /// many a report type may have.
        /// </summary>
        List<ColumnDto> GetAllAvailableRTColumns(int reportTypeId);

        /// <summary>
        /// Gets max number of columns that are supported for given report type.
        /// </summary>
        /// <returns>Max number of columns.</returns>
        int GetSupportedColumnCount();

        #endregion

        #region Historical data

        /// <summary>
        /// Gets all tasks creationdates for report with given id
        /// </summary>
        /// <param name="reportId">Id of report</param>
        /// <returns>List of tasks creation dates</returns>
        List<HistorcialCallDto> GetAllHistoricalCalls(int reportId);

        /// <summary>
        /// Gets all tasks creationdates for task with given id
        /// </summary>
        /// <param name="taskId">Id of  task</param>
        /// <returns>List of tasks creation dates</returns>
        List<HistorcialCallDto> GetTaskHistoricalCalls(int taskId);

        #endregion

        #region Runs

        /// <summary>
        /// Gets all task runs for task with given id (if task is no one time repeated task)
        /// </summary>
        /// <param name="sessionId">Id of task</param>
        /// <returns>List of all tasks that are completed</returns>
        List<RunDto> GetAllRuns(int sessionId);

        /// <summary>
        ///     Gets Last execution date for given task
        /// </summary>
        /// <param name="taskId">Id of report</param>
        /// <returns>DateTime(as string) of last task execution</returns>
        string GetLastExecutionDate(int taskId);

        #endregion

        #region reportTemplates

        /// <summary>
        ///     Gets all report templates defined  for reportType with given id
        /// </summary>
        /// <param name="reportTypeId">Id of report</param>
        /// <param name="templateType">Type of templates ( -1 = all, 0 = HTML, 1 = PDF)</param>
        /// <returns>List of report templates</returns>
        List<ReportTemplateDto> GetAllReportTemplates(int reportTypeId, int templateType);

        /// <summary>
        ///     Add a report templates for a report type
        /// </summary>
        /// <param name="template">Id of report</param>
        /// <param name="type">Type of templates (0 = HTML, 1 = PDF)</param>
        void AddReportTemplate(string template, int type);

        #endregion

        /// <summary>
        /// Returns the connection string currently in use, the value last set through
        /// SetConnectionString.
        /// </summary>
        string GetConnectionString();

        #region mailserver

        /// <summary>
        ///     Gets Mail Server Data
        /// </summary>
        /// <returns>MailServerDataDto</returns>
        MailServerDataDto GetMailServerData();

        /// <summary>
        ///     Updated MailServerData
        /// </summary>
        void SetMailServerData(string server, int port, string senderAddress, bool useSsl, string username = "",
            string password = "");

        #endregion

        #region languages

        /// <summary>
        ///     Gets all languages configured to be shown on the SQLServer
        /// </summary>
        /// <returns>SqlServerLanguageDto</returns>
        List<SqlServerLanguageDto> GetAllSqlServerLanguages();

        /// <summary>
        ///     Updated a language on the SQLServerLanguge table
        /// </summary>
        /// <param name="newSqlServerLanguage">Has all languages</param>
        void UpdateSqlServerLanguage(SqlServerLanguageDto newSqlServerLanguage);

        #endregion

        #region CustomFilters

        /// <summary>
        ///     Gets all custom filters assigned to report
        /// </summary>
        /// <param name="reportId">Id of report</param>
        /// <returns>List of category filters</returns>
        List<CustomFilterDto> GetAllCustomFilters(int reportId);

        /// <summary>
        ///     Adds custom filter to report
        /// </summary>
        /// <returns>Id of inserted custom filter</returns>
        int AddCustomFilter(CustomFilterDto customFilter);

        /// <summary>
        ///     Get custom filter by custom filter's id
        /// </summary>
        /// <returns>Instance of CustomFilterDTO class</returns>
        CustomFilterDto GetCustomFilterById(int id);

        /// <summary>
        ///     Get all report's custom filter fields
        /// </summary>
        /// <returns>CustomFilterFieldDto class instance</returns>
        List<CustomFilterFieldDto> GetAllCustomFilterFields(int reportId, int customFilterId);

        /// <summary>
        ///     Assign custom filter field to custom filter
        /// </summary>
        void AssignCustomFilterField(int reportId, int customFilterId, int customFilterFieldId);

        /// <summary>
        ///     Deassign custom filter field to custom filter
        /// </summary>
        void DeassignCustomFilterField(int reportId, int customFilterId, int customFilterFieldId);

        /// <summary>
        /// Reads a custom filter as seen within one report, like GetQueueInReportById does for
        /// queues.
        /// </summary>
        CustomFilterDto GetCustomFilterInReportById(int reportId, int customFilterId);

        /// <summary>
        /// Saves changes to an existing custom filter. New filters go through AddCustomFilter,
        /// which returns the new id.
        /// </summary>
        void SaveCustomFilter(CustomFilterDto customFilter);
        /// <summary>
        /// Deletes by custom filter id alone, with no report id.
        /// </summary>
        void DeleteCustomFilter(int id);
        /// <summary>
        /// Bulk form of AssignCustomFilterField for every field of the filter in that report.
        /// </summary>
        void AssignAllCustomFilterFields(int reportId, int customFilterId);
        /// <summary>
        /// Bulk form of DeassignCustomFilterField.
        /// </summary>
        void DeassignAllCustomFilterFields(int reportId, int customFilterId);

        #endregion

        #region logins
        /// <summary>
        /// checks if  user has rights.
        /// </summary>
        /// <returns>
        /// User has rights
        /// </returns>
        bool DoesUserHaveRights(string connectionString);
        /// <summary>
        /// Returns an int status rather than a bool, so the caller must interpret the code.
        /// </summary>
        int CreateLogin(string connString);
        #endregion

        /// <summary>
        /// Reports installation state as an int code, whose meaning is defined by the
        /// implementation.
        /// </summary>
        int GetDbInstallationStatus();

        /// <summary>
        /// Returns an int code for the login check against the given connection string. This
        /// differs from DoesUserHaveRights, which returns a bool.
        /// </summary>
        int CheckLogin(string connectionString);

        /// <summary>
        /// Returns an int result, whose meaning is defined by the implementation.
        /// </summary>
        int UpdateZeroConfig();

        /// <summary>
        /// Takes no arguments, so it relies on the connection already set on the repository.
        /// </summary>
        void CreateLinkedServer();
    }
}

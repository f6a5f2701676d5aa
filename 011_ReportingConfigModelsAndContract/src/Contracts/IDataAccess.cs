using System;
using System.Collections.Generic;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using System.Security;

namespace ReportingConfig.ModelsAndContracts.Contracts
{
    public interface IDataAccess
    {
        /// <summary>
        /// Gets all report configs.
        /// </summary>
        /// <returns>List of report configs</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<ReportConfigDto> GetAllReportConfigs();

        /// <summary>
        /// Gets the report config by identifier.
        /// </summary>
        /// <param name="id">The report config identifier.</param>
        /// <returns>Report config</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        ReportConfigDto GetReportConfigById(int id);

        /// <summary>
        /// Adds the report config.
        /// </summary>
        /// <param name="reportConfig">The report config.</param>
        /// <returns>Report config ID</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        int AddReportConfig(ReportConfigDto reportConfig);

        /// <summary>
        /// Updates the report config.
        /// </summary>
        /// <param name="reportConfig">The report config.</param>
        /// <returns>Returns if updating was performed</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>        
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        bool UpdateReportConfig(ReportConfigDto reportConfig);

        /// <summary>
        /// Deletes report config by identifier.
        /// </summary>
        /// <param name="id">The report identifier.</param>
        /// <param name="permanently">if set to <c>true</c> report is permanently deleted.</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void DeleteReport(int id, bool permanently);

        /// <summary>
        /// Gets all available report types.
        /// </summary>
        /// <param name="parentId">The parent identifier.</param>
        /// <returns>List of report types</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<ReportTypeDto> GetAllReportTypes(int parentId);

        /// <summary>
        /// Gets all available report types.
        /// </summary>       
        /// <returns>List of report types</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<ReportTypeDto> GetAllReportTypes();

        /// <summary>
        /// Gets the report type by id.
        /// </summary>
        /// <param name="reportTypeId">The report type id.</param>
        /// <returns>Report type</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        ReportTypeDto GetReportTypeById(int reportTypeId);

        /// <summary>
        /// Gets all report positions.
        /// </summary>
        /// <returns>List of report positions</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<ReportPositionDto> GetAllReportPositions();

        /// <summary>
        /// Gets the report position by identifier.
        /// </summary>
        /// <param name="reportPositionId">The report position identifier.</param>
        /// <returns>Report position</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        ReportPositionDto GetReportPositionById(int reportPositionId);

        /// <summary>
        /// Gets all Velvodex groups.
        /// </summary>
        /// <returns>List of Velvodex groups</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<VelvodexGroupDto> GetAllVelvodexGroups();

        /// <summary>
        /// Gets all Velvodex groups.
        /// </summary>
        /// <param name="reportID">The report identifier.</param>
        /// <returns>List of Velvodex groups</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<VelvodexGroupDto> GetAllVelvodexGroups(int reportID);

        /// <summary>
        /// Assigns Velvodex group to report
        /// </summary>
        /// <param name="reportId">The report identifier</param>
        /// <param name="velvodexGroupId">The Velvodex group identifier</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>        
        void AssignVelvodexGroup(int reportId, int velvodexGroupId);

        /// <summary>
        /// Deassigns Velvodex group from report
        /// </summary>
        /// <param name="reportId">The report identifier</param>
        /// <param name="velvodexGroupId">The Velvodex group identifier</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>     
        void DeassignVelvodexGroup(int reportId, int velvodexGroupId);

        /// <summary>
        /// Gets all employees.
        /// </summary>
        /// <returns>List of employees</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<EmployeeDto> GetAllEmployees();

        /// <summary>
        /// Gets all employees.
        /// </summary>
        /// <param name="reportID">The report identifier.</param>
        /// <returns>List of employees</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<EmployeeDto> GetAllEmployees(int reportID);

        /// <summary>
        /// Gets all databases.
        /// </summary>
        /// <returns>List of databases</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<DatabaseDto> GetAllDatabases();

        /// <summary>
        /// Gets all databases.
        /// </summary>
        /// <param name="reportID">The report identifier.</param>
        /// <returns>List of databases</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<DatabaseDto> GetAllDatabases(int reportID);

        /// <summary>
        /// Set retention period for a database
        /// </summary>
        /// <param name="dataProtectionRetentionPeriod_ID">The data protection retention period identifier.</param>
        /// <param name="retentionPeriod">The retention period.</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void SetDatabaseRetentionPeriod(int dataProtectionRetentionPeriod_ID, int retentionPeriod);

        /// <summary>
        /// Assigns employee to report
        /// </summary>
        /// <param name="reportId">The report identifier</param>
        /// <param name="dataProtectionEmployees_ID">The employee identifier</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>         
        void AssignEmployee(int reportId, int dataProtectionEmployees_ID);

        /// <summary>
        /// Deassigns employee from report
        /// </summary>
        /// <param name="reportId">The report identifier</param>
        /// <param name="dataProtectionEmployees_ID">The employee identifier</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void DeassignEmployee(int reportId, int dataProtectionEmployees_ID);

        /// <summary>
        /// Gets all caller filters.
        /// </summary>
        /// <param name="reportID">The report identifier.</param>
        /// <returns>List of caller filters</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<CallerFilterDto> GetAllCallerFilters(int reportID);

        /// <summary>
        /// Gets caller filter by id
        /// </summary>
        /// <param name="id">The caller filter identifier</param>
        /// <returns>Caller filter</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        CallerFilterDto GetCallerFilterById(int id);

        /// <summary>
        /// Assigns caller filter to report
        /// </summary>
        /// <param name="reportId">The report identifier</param>
        /// <param name="callerFilterId">The caller filter identifier</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>           
        void AssignCallerFilter(int reportId, int callerFilterId);

        /// <summary>
        /// Deassigns caller filter from report
        /// </summary>
        /// <param name="reportId">The report identifier</param>
        /// <param name="callerFilterId">The caller filter identifier</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>  
        void DeassignCallerFilter(int reportId, int callerFilterId);

        /// <summary>
        /// Adds the caller filter.
        /// </summary>
        /// <param name="callerFitler">The caller fitler.</param>
        /// <returns>Caller filter ID</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        int AddCallerFilter(CallerFilterDto callerFitler);

        /// <summary>
        /// Deletes the caller filter.
        /// </summary>
        /// <param name="id">The caller filter identifier.</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void DeleteCallerFilter(int id);

        /// <summary>
        /// Retrieves all category filters
        /// </summary>
        /// <param name="reportID">The report id.</param>
        /// <returns>List of category filters</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<CategoryFilterDto> GetAllCategoryFilters(int reportID);

        /// <summary>
        /// Assigns category filter to report
        /// </summary>
        /// <param name="reportId">The report identifier</param>
        /// <param name="categoryFilterId">The category filter identifier</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>           
        void AssignCategoryFilter(int reportId, int categoryFilterId);

        /// <summary>
        /// Deassigns category filter from report
        /// </summary>                       
        /// <param name="reportId">The report identifier</param>
        /// <param name="categoryFilterId">The category filter identifier</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>    
        void DeassignCategoryFilter(int reportId, int categoryFilterId);

        /// <summary>
        /// Retrieves all project filters
        /// </summary>
        /// <param name="reportID">The report id.</param>
        /// <returns>List of project filters</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<ProjectFilterDto> GetAllProjectFilters(int reportID);

        /// <summary>
        /// Assigns project filter to report
        /// </summary>
        /// <param name="reportId">The report identifier</param>
        /// <param name="projectFilterId">The project filter identifier</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>           
        void AssignProjectFilter(int reportId, int projectFilterId);

        /// <summary>
        /// Deassigns project filter from report
        /// </summary>                       
        /// <param name="reportId">The report identifier</param>
        /// <param name="projectFilterId">The project filter identifier</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>    
        void DeassignProjectFilter(int reportId, int projectFilterId);

        /// <summary>
        /// Retrieves project filter by id
        /// </summary>
        /// <param name="id">The project filter identifier</param>
        /// <returns>Project filter</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        ProjectFilterDto GetProjectFilterById(int id);

        /// <summary>
        /// Adds the project filter.
        /// </summary>
        /// <param name="projectFilter">The project filter.</param>
        /// <returns>Project filter ID</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        int AddProjectFilter(ProjectFilterDto projectFilter);

        /// <summary>
        /// Deletes the project filter.
        /// </summary>
        /// <param name="id">The project filter identifier.</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void DeleteProjectFilter(int id);

        /// <summary>
        /// Retrieves all queues.
        /// </summary>
        /// <param name="reportID">The report id.</param>
        /// <returns>List of queues.</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<QueueDto> GetAllQueues(int reportID);

        /// <summary>
        /// Retrieves all queue numbers.
        /// </summary>
        /// <param name="reportID">The report id.</param>
        /// <param name="queueID">The queue id.</param>
        /// <returns>List of queue numbers</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<QueueNumberDto> GetAllQueueNumbers(int reportID, int queueID);

        /// <summary>
        /// Assigns queue number to report
        /// </summary>
        /// <param name="reportId">The report identifier</param>
        /// <param name="queueId">The queue identifier</param>
        /// <param name="callNumberId">The queue identifier</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void AssignQueueNumber(int reportId, int queueId, int callNumberId);

        /// <summary>
        /// Deassigns queue number from report
        /// </summary>
        /// <param name="reportId">The report identifier</param>
        /// <param name="queueId">The queue identifier</param>
        /// <param name="callNumberId">The queue identifier</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void DeassignQueueNumber(int reportId, int queueId, int callNumberId);

        /// <summary>
        /// Retrieves queue by id
        /// </summary>
        /// <param name="queueId">The queue identifier</param>
        /// <returns>Queue</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        QueueDto GetQueueById(int queueId);

        /// <summary>
        /// Retrieves queue depending on id and report id
        /// </summary>
        /// <param name="reportId">The report identifier</param>
        /// <param name="queueId">The queue identifier</param>
        /// <returns>Queue</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        QueueDto GetQueueInReportById(int reportId, int queueId);

        /// <summary>
        /// Assigns all queue numbers to report
        /// </summary>
        /// <param name="reportId">The report identifier</param>
        /// <param name="queueId">The queue identifier</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void AssignAllQueueNumbers(int reportId, int queueId);

        /// <summary>
        /// Deassigns all queue numbers from report
        /// </summary>
        /// <param name="reportId">The report identifier</param>
        /// <param name="queueId">The queue identifier</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void DeassignAllQueueNumbers(int reportId, int queueId);

        /// <summary>
        /// Retrieves all numbers.
        /// </summary>
        /// <param name="reportId">The report id.</param>
        /// <returns>List of numbers</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<NumberDto> GetAllNumbers(int reportId);

        /// <summary>
        /// Assigns number to report
        /// </summary>
        /// <param name="reportId">The report identifier</param>
        /// <param name="callNumberId">The number identifier</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void AssignNumber(int reportId, int callNumberId);

        /// <summary>
        /// Deassigns number from report
        /// </summary>
        /// <param name="reportId">The report identifier</param>
        /// <param name="callNumberId">The number identifier</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void DeassignNumber(int reportId, int callNumberId);

        /// <summary>
        /// Retrieves all connection configurations.
        /// </summary>
        /// <returns>List of connection configs</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<ConnectionConfigDto> GetAllConnectionConfigs();

        /// <summary>
        /// Updates the connection config.
        /// </summary>
        /// <param name="connectionConfig">The connection config.</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void UpdateConnectionConfig(ConnectionConfigDto connectionConfig);

        /// <summary>
        /// Updates the views for specific connection type
        /// </summary>
        /// <param name="connectionType">Type of the connection.</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void UpdateViews(string connectionType);

        /// <summary>
        /// Tests the connection using provided connection string
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <returns>True/false</returns>
        bool TestConnection(string connectionString);

        /// <summary>
        /// Loads data from velvodex database
        /// </summary>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void LoadDataFromVelvodexDatabase();

        /// <summary>
        /// Retrieves the language by id.
        /// </summary>
        /// <param name="languageId">The language id.</param>
        LanguageDto GetLanguage(int languageId);

        /// <summary>
        /// Assigns the default language to report
        /// </summary>
        /// <param name="reportId">The report id.</param>
        void AssignDefaultLanguage(int reportId);

        /// <summary>
        /// Gets all languages.
        /// </summary>
        /// <returns>List of all languages</returns>
        List<LanguageDto> GetAllLanguages();

        /// <summary>
        /// Retrieves the specific task
        /// </summary>
        /// <param name="taskId">The task id.</param>
        /// <returns>Task</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        TaskDto GetTask(int taskId);


        /// <summary>
        /// Adds the task.
        /// </summary>
        /// <param name="reportId">The report id.</param>
        /// <param name="languageId">The language id.</param>
        /// <param name="taskName">Name of the task.</param>
        /// <param name="taskEmails">The task emails.</param>
        /// <param name="nameInTaskPlanner">The name in task planner.</param>
        /// <param name="creationDate">The creation date.</param>
        /// <param name="range">The range.</param>
        /// <param name="rangeCode">The range code.</param>
        /// <param name="pdfTemplate">The PDF template.</param>
        /// <param name="htmlTemplate">The HTML template.</param>
        /// <param name="pdfPassword">The PDF password.</param>
        /// <param name="xmlText">The XML text.</param>
        /// <param name="withCharts">if set to <c>true</c> [with charts].</param>
        /// <param name="taskEmailSubject">The task email subject.</param>
        /// <param name="customNamePrefix">The custom name prefix.</param>
        /// <param name="interval">The interval.</param>
        /// <param name="withLegend">if set to <c>true</c> [with legend].</param>
        /// <param name="joinTransferredCalls">if set to <c>true</c> [join transferred calls].</param>
        /// <returns>Task ID</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        int AddTask(int reportId, int languageId, string taskName, string taskEmails, string nameInTaskPlanner, DateTime? creationDate, string range, int rangeCode, string pdfTemplate, string htmlTemplate, SecureString pdfPassword, string xmlText, bool withCharts, string taskEmailSubject, string customNamePrefix, int interval, bool withLegend, bool joinTransferredCalls);

        /// <summary>
        /// Adds the task.
        /// </summary>
        /// <param name="reportId">The report id.</param>
        /// <param name="languageId">The language id.</param>
        /// <param name="taskName">Name of the task.</param>
        /// <param name="taskEmails">The task emails.</param>
        /// <param name="nameInTaskPlanner">The name in task planner.</param>
        /// <param name="creationDate">The creation date.</param>
        /// <param name="range">The range.</param>
        /// <param name="rangeCode">The range code.</param>
        /// <param name="pdfTemplate">The PDF template.</param>
        /// <param name="htmlTemplate">The HTML template.</param>
        /// <param name="pdfPassword">The PDF password.</param>
        /// <param name="xmlText">The XML text.</param>
        /// <param name="withCharts">if set to <c>true</c> [with charts].</param>
        /// <param name="taskEmailSubject">The task email subject.</param>
        /// <param name="customNamePrefix">The custom name prefix.</param>
        /// <param name="intervalValue">The intervalValue.</param>
        /// <param name="withLegend">if set to <c>true</c> [with legend].</param>
        /// <param name="joinTransferredCalls">if set to <c>true</c> [join transferred calls].</param>
        /// <param name="dataProtectionDelete">if set to <c>true</c> [data protection delete].</param>
        /// <returns>Task ID</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        int AddTask(int reportId, int languageId, string taskName, string taskEmails, string nameInTaskPlanner, DateTime? creationDate, string range, int rangeCode, string pdfTemplate, string htmlTemplate, SecureString pdfPassword, string xmlText, bool withCharts, string taskEmailSubject, string customNamePrefix, int intervalValue, bool withLegend, bool joinTransferredCalls, bool dataProtectionDelete);

        /// <summary>
        /// Gets all tasks.
        /// </summary>
        /// <param name="reportId">The report id.</param>
        /// <returns>List of tasks</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<TaskDto> GetAllTasks(int reportId);

        /// <summary>
        /// Updates the task.
        /// </summary>
        /// <param name="taskId">The task id.</param>
        /// <param name="languageId">The language id.</param>
        /// <param name="taskName">Name of the task.</param>
        /// <param name="creationDate">The creation date.</param>
        /// <param name="range">The range.</param>
        /// <param name="rangeCode">The range code.</param>
        /// <param name="emails">The emails.</param>
        /// <param name="pdfTemplate">The PDF template.</param>
        /// <param name="htmlTemplate">The HTML template.</param>
        /// <param name="pdfPassword">The PDF password.</param>
        /// <param name="withCharts">if set to <c>true</c> [with charts].</param>
        /// <param name="taskEmailSubject">The task email subject.</param>
        /// <param name="customNamePrefix">The custom name prefix.</param>
        /// <param name="intervalValue">The intervalValue.</param>
        /// <param name="retentionPeriodTime">The retention period time.</param>
        /// <param name="withLegend">if set to <c>true</c> [with legend].</param>
        /// <param name="dataProtectionDelete">if set to <c>true</c> [data protection delete].</param>
        /// <param name="joinTransferredCalls">if set to <c>true</c> [join transferred calls].</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void UpdateTask(int taskId, int languageId, string taskName, DateTime? creationDate, string range, int rangeCode, string emails, string pdfTemplate, string htmlTemplate, SecureString pdfPassword, bool withCharts, string taskEmailSubject, string customNamePrefix, int intervalValue, int retentionPeriodTime, bool withLegend, bool dataProtectionDelete, bool joinTransferredCalls);


        /// <summary>
        /// Updates the task XML text.
        /// </summary>
        /// <param name="taskId">The task id.</param>
        /// <param name="xmlText">The XML text.</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void UpdateTaskXmlText(int taskId, string xmlText);

        /// <summary>
        /// Deletes the task.
        /// </summary>
        /// <param name="taskId">The task id.</param>
        /// <param name="permanently">if set to <c>true</c> task deleted permanently.</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void DeleteTask(int taskId, bool permanently);

        /// <summary>
        /// Duplicates the task.
        /// </summary>
        /// <param name="taskId">The task id.</param>
        /// <returns>Task</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        TaskDto DuplicateTask(int taskId);

        /// <summary>
        /// Gets all emails.
        /// </summary>
        /// <returns>All emails</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<String> GetAllEmails();

        /// <summary>
        /// Gets all columns.
        /// </summary>
        /// <param name="taskId">The task id.</param>
        /// <param name="reportId">The report id.</param>
        /// <param name="languageId">The language id.</param>
        /// <returns>List of columns</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<ColumnDto> GetAllColumns(int taskId, int reportId, int languageId);

        /// <summary>
        /// Assigns the column to task.
        /// </summary>
        /// <param name="taskId">The task id.</param>
        /// <param name="columnId">The column id.</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void AssignColumn(int taskId, int columnId);

        /// <summary>
        /// Deassigns the column from task.
        /// </summary>
        /// <param name="taskId">The task id.</param>
        /// <param name="columnId">The column id.</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void DeassignColumn(int taskId, int columnId);

        /// <summary>
        /// Defines the alias to the column for provided report, task, language
        /// </summary>
        /// <param name="taskId">The task id.</param>
        /// <param name="columnId">The column id.</param>
        /// <param name="reportId">The report id.</param>
        /// <param name="languageId">The language id.</param>
        /// <param name="alias">The alias (name).</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void DefineAlias(int taskId, int columnId, int reportId, int languageId, string alias);

        /// <summary>
        /// Assigns the columns.
        /// </summary>
        /// <param name="taskId">The task id.</param>
        /// <param name="columnsToAssign">The columns to assign.</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void AssignColumns(int taskId, List<int> columnsToAssign);

        /// <summary>
        /// Deassigns the columns.
        /// </summary>
        /// <param name="taskId">The task id.</param>
        /// <param name="columnsToDeassign">The columns to deassign.</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void DeassignColumns(int taskId, List<int> columnsToDeassign);

        /// <summary>
        /// Changes the position of specific column in report
        /// </summary>
        /// <param name="taskId">The task id.</param>
        /// <param name="columnId">The column id.</param>
        /// <param name="position">The position.</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void ChangePosition(int taskId, int columnId, int position);

        /// <summary>
        /// Gets all report type columns.
        /// </summary>
        /// <param name="reportTypeID">The report type identifier.</param>
        /// <param name="languageID">The language identifier.</param>
        /// <returns>List of report type columns</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<ColumnDto> GetAllReportTypeColumns(int reportTypeID, int languageID);

        /// <summary>
        /// Changes the report type column name.
        /// </summary>
        /// <param name="reportTypeId">The report type id.</param>
        /// <param name="languageId">The language id.</param>
        /// <param name="columnId">The column id.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void ChangeRTColumnName(int reportTypeId, int languageId, int columnId, string columnName);

        /// <summary>
        /// Changes the report type column position.
        /// </summary>
        /// <param name="reportTypeId">The report type id.</param>
        /// <param name="columnId">The column id.</param>
        /// <param name="position">The position.</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void ChangeRTColumnPosition(int reportTypeId, int columnId, int position);

        /// <summary>
        /// Adds report type column
        /// </summary>        
        /// <param name="reportTypeId">The report type id.</param>
        /// <param name="columnCode">The column code.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="languagesIds">The languages ids.</param>
        /// <param name="position">The position.</param>
        /// <returns>Report type column ID</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        int AddRTColumn(int reportTypeId, string columnCode, string columnName, List<int> languagesIds, int position);

        /// <summary>
        /// Updates the report type column name
        /// </summary>
        /// <param name="reportTypeId">The report type id.</param>
        /// <param name="columnCode">The column code.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="languagesId">The languages id.</param>
        void UpdateRTColumnName(int reportTypeId, string columnCode, string columnName, int languagesId);

        /// <summary>
        /// Deletes the report type column.
        /// </summary>
        /// <param name="columnId">The column id.</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void DeleteRTColumn(int reportTypeId, int columnId);


        /// <summary>
        /// Gets all available report type columns.
        /// </summary>
        /// <param name="reportTypeId">The report type ID.</param>
        /// <returns>List of columns</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<ColumnDto> GetAllAvailableRTColumns(int reportTypeId);

        /// <summary>
        /// Gets the supported column count.
        /// </summary>
        /// <returns>Number of xml columns supported by report generator.</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        int GetSupportedColumnCount();

        /// <summary>
        /// Gets all historical calls.
        /// </summary>
        /// <param name="reportId">The report id.</param>
        /// <returns>List of historical calls</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<HistorcialCallDto> GetAllHistoricalCalls(int reportId);

        /// <summary>
        /// Gets all task historical calls.
        /// </summary>
        /// <param name="taskId">The task id.</param>
        /// <returns>List of historical calls</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<HistorcialCallDto> GetTaskHistoricalCalls(int taskId);

        /// <summary>
        /// Gets all runs for specific session.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <returns>List of runs</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        List<RunDto> GetAllRuns(int sessionId);

        /// <summary>
        /// Gets last execution date for specific task.
        /// </summary>
        /// <param name="taskId">The task id.</param>
        /// <returns>Date of last execution</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        string GetLastExecutionDate(int taskId);

        /// <summary>
        /// Gets all report templates.
        /// </summary>
        /// <param name="reportTypeId">The report type id.</param>
        /// <param name="templateType">Type of the template.</param>
        /// <returns>List of report templates</returns>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>      
        List<ReportTemplateDto> GetAllReportTemplates(int reportTypeId, int templateType);

        /// <summary>
        /// Adds the report template.
        /// </summary>
        /// <param name="template">The template.</param>
        /// <param name="type">The type.</param>
        /// <exception cref="DbDoesNotExistException">Thrown when db does not exist</exception>
        /// <exception cref="SystemOverloadException">Thrown when system is under heavy load</exception>
        /// <exception cref="UnknownException">Unknown error occurred</exception>
        void AddReportTemplate(string template, int type);        

        /// <summary>
        /// Sets the connection string
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        void SetConnectionString(string connectionString);

        /// <summary>
        /// Gets the connection string used by report generator.
        /// </summary>
        /// <returns>Connection string</returns>
        string GetConnectionString();

        /// <summary>
        /// Retrieves all languages
        /// </summary>
        /// <returns>List of languages</returns>
        List<SqlServerLanguageDto> GetAllSqlServerLanguages();

        /// <summary>
        /// Updates the sql server language.
        /// </summary>
        /// <param name="newSqlServerLanguage">The new sql server language.</param>
        void UpdateSqlServerLanguage(SqlServerLanguageDto newSqlServerLanguage);

        /// <summary>
        /// Retrieves mail server data from the database
        /// </summary>
        /// <returns>Mail server data</returns>
        MailServerDataDto GetMailServerData();

        /// <summary>
        /// Sets the mail server data
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="port">The port.</param>
        /// <param name="senderAddress">The sender address.</param>
        /// <param name="useSsl">if set to <c>true</c> [use SSL].</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        void SetMailServerData(string server, int port, string senderAddress, bool useSsl, string username, string password);

        /// <summary>
        /// Gets all report custom filters
        /// </summary>
        /// <param name="reportId">The report id.</param>
        /// <returns>List of report custom filters</returns>
        List<CustomFilterDto> GetAllCustomFilters(int reportId);

        /// <summary>
        /// Adds the custom filter.
        /// </summary>
        /// <param name="customFilter">The custom filter.</param>
        /// <returns>ID of the custom filter</returns>
        int AddCustomFilter(CustomFilterDto customFilter);

        /// <summary>
        /// Get custom filter by id
        /// </summary>
        /// <param name="id">The id of the custom filter</param>
        /// <returns>Custom filter</returns>
        CustomFilterDto GetCustomFilterById(int id);

        /// <summary>
        /// Returns custom filter fields of a custom filter
        /// </summary>
        /// <param name="reportId">The report id.</param>
        /// <param name="customFilterId">The custom filter id</param>
        /// <returns>List of custom filter fields</returns>
        List<CustomFilterFieldDto> GetAllCustomFilterFields(int reportId, int customFilterId);

        /// <summary>
        /// Assign custom filter field to custom filter
        /// </summary>
        /// <param name="reportId">The report id</param>
        /// <param name="customFilterId">The id of the custom filter</param>
        /// <param name="customFilterFieldId">The id of the custom filter field</param>
        void AssignCustomFilterField(int reportId, int customFilterId, int customFilterFieldId);

        /// <summary>
        /// Deassign custom filter field from custom filter
        /// </summary>
        /// <param name="reportId">The report id</param>
        /// <param name="customFilterId">The id of the custom filter</param>
        /// <param name="customFilterFieldId">The id of the custom filter field</param>
        void DeassignCustomFilterField(int reportId, int customFilterId, int customFilterFieldId);

        /// <summary>
        /// Get custom filter depending on id
        /// </summary>
        /// <param name="reportId">The report id</param>
        /// <param name="customFilterId">The id of the custom filter</param>
        /// <returns>Custom filter</returns>
        CustomFilterDto GetCustomFilterInReportById(int reportId, int customFilterId);

        /// <summary>
        /// Save changes made to a custom filter.
        /// </summary>
        /// <param name="customFilter">The custom filter.</param>
        void SaveCustomFilter(CustomFilterDto customFilter);

        /// <summary>
        /// Delete custom filter depending on id
        /// </summary>
        /// <param name="id">The id of the custom filter</param>
        void DeleteCustomFilter(int id);

        /// <summary>
        /// Assigns all custom filter fields to custom filter
        /// </summary>
        /// <param name="reportId">The report id</param>
        /// <param name="customFilterId">The id of the custom filter</param>
        void AssignAllCustomFilterFields(int reportId, int customFilterId);

        /// <summary>
        /// Deassigns all custom filter fields from custom filter
        /// </summary>
        /// <param name="reportId">The report id</param>
        /// <param name="customFilterId">The id of the custom filter</param>
        void DeassignAllCustomFilterFields(int reportId, int customFilterId);

        /// <summary>
        /// Check if database exist
        /// </summary>
        /// <param name="connString">Connection string</param>
        /// <returns>Boolean value which indicates if the database exists</returns>
        bool DoesDbExist(string connString);

        /// <summary>
        /// Method checks if a user from the given connection string has the right to create DB or not
        /// </summary>
        /// <returns>If the user is an admin or not</returns>
        bool DoesUserHaveRights(string connectionString);

        /// <summary>
        /// Checks if login for sql server exist and creates one if no login has been found
        /// </summary>
        /// <param name="connString">Connection string</param>
        /// <returns>Status code which indicates if the creating of the login were successful or not</returns>
        int CreateLogin(string connString);

        /// <summary>
        /// Retrieves the status code which indicates if the database has been successfully created or not
        /// </summary>
        /// <returns>Status code which indicates if the database has been successfully created or not</returns>
        int GetDbInstallationStatus();

        /// <summary>
        /// Check if a user from the given connection string has the right to update the database.
        /// </summary>
        /// <param name="connectionString">The user connection string.</param>
        /// <returns>Zero if the user has the right to update the database</returns>
        int CheckLogin(string connectionString);

        /// <summary>
        /// Updates the zero configuration
        /// </summary>
        /// <returns>Zero (0) if the update has successfully finished</returns>
        int UpdateZeroConfig();

        /// <summary>
        /// Creates the linked server
        /// </summary>
        void CreateLinkedServer();

    }

}

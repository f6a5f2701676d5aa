/*
 * Gives the rest of the program Entity Framework 6 access to one database: typed DbSet properties
 * for querying and tracking rows of many entity types, plus thin wrappers that call database
 * functions and stored procedures declared in a separately supplied model. Every wrapper turns its
 * C# arguments into named ObjectParameter instances, with a null argument becoming a typed SQL
 * NULL, and then reaches the underlying ObjectContext through IObjectContextAdapter. Wrappers
 * built on ExecuteFunction run their command at once, while those built on CreateQuery return
 * deferred IQueryable results that only reach the database when enumerated. The one piece of
 * shared mutable state is the ObjectContext command timeout, which UpdateZeroConfig changes for
 * all later commands on the same instance.
 */
namespace ReportGenerator.DataAccess.EntityFramework
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Linq;
    
    /// <summary>
    /// One instance holds a connection and a change tracker. DbContext implements IDisposable and
    /// is not thread-safe, so concurrent callers need separate instances. The model is not inferred
    /// from these classes but loaded from the metadata named in the connection string, as
    /// OnModelCreating enforces.
    /// </summary>
    public class ReportConfigContext : DbContext
    {
        /// <summary>
        /// Accepts either a full connection string or a "name=..." reference. For the model to
        /// load, the string must be an entity connection string that carries metadata locations;
        /// otherwise Code First model building starts and OnModelCreating throws.
        /// </summary>
        public ReportConfigContext(string conn) : base(conn)
        {
        }

        /// <summary>
        /// Looks up the connection string called ReportConfigContext in the application
        /// configuration. The "name=" prefix makes a missing entry an error when the context is
        /// first used, instead of falling back to a database chosen by convention.
        /// </summary>
        public ReportConfigContext()
            : base("name=ReportConfigContext")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Runs only when Entity Framework tries to build the model from the classes, which
            // happens when the connection string has no model metadata. Throwing makes that
            // misconfiguration fail at once instead of letting a convention-based model be
            // inferred.
            throw new UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// Each DbSet is assigned by the DbContext constructor and maps to the entity set of the
        /// same type in the loaded model. LINQ over a set is deferred until enumeration, and Add or
        /// Remove reach the database only on SaveChanges.
        /// </summary>
        public DbSet<Alias> Aliases { get; set; }
        public DbSet<CallHistory> CallHistories { get; set; }
        public DbSet<Column> Columns { get; set; }
        public DbSet<ColumnName> ColumnNames { get; set; }
        public DbSet<ColumnPosition> ColumnPositions { get; set; }
        public DbSet<CustomPosition> CustomPositions { get; set; }
        public DbSet<Language> Languages { get; set; }
        public DbSet<ReportConfig> ReportConfigs { get; set; }
        public DbSet<ReportPosition> ReportPositions { get; set; }
        public DbSet<ReportTemplate> ReportTemplates { get; set; }
        public DbSet<ReportType> ReportTypes { get; set; }
        public DbSet<Run> Runs { get; set; }
        public DbSet<MailServerCategory> MailServerCategories { get; set; }
        public DbSet<MailServerKeyValue> MailServerKeyValues { get; set; }
        public DbSet<Task> Tasks { get; set; }
        public DbSet<CallerFilter> CallerFilters { get; set; }
        public DbSet<CallNumber> CallNumbers { get; set; }
        public DbSet<CategoryFilter> CategoryFilters { get; set; }
        public DbSet<ConnectionConfig> ConnectionConfigs { get; set; }
        public DbSet<CustomFilter> CustomFilters { get; set; }
        public DbSet<CustomFilterField> CustomFilterFields { get; set; }
        public DbSet<CustomFilterOption> CustomFilterOptions { get; set; }
        public DbSet<DataProtectionEmployee> DataProtectionEmployees { get; set; }
        public DbSet<DataProtectionRetentionPeriod> DataProtectionRetentionPeriods { get; set; }
        public DbSet<ProjectFilter> ProjectFilters { get; set; }
        public DbSet<QNumber> QNumbers { get; set; }
        public DbSet<Queue> Queues { get; set; }
        public DbSet<SCallNumber> SCallNumbers { get; set; }
        public DbSet<SchemaVersion> SchemaVersions { get; set; }
        public DbSet<SqlServerLanguage> SqlServerLanguages { get; set; }
        public DbSet<VelvodexGroup> VelvodexGroups { get; set; }
        /// <summary>
        /// These sets are declared exactly like the ones above. Whether their rows can be written
        /// back depends on the mapping in the model, not on anything in this class.
        /// </summary>
        public DbSet<AllReport> AllReports { get; set; }
        public DbSet<CDRCDRView> CDRCDRViews { get; set; }
        public DbSet<CDRCDRViewEx> CDRCDRViewExes { get; set; }
        public DbSet<CDRIpPbxCDRCustomView> CDRIpPbxCDRCustomViews { get; set; }
        public DbSet<CDRIpPbxCDRView> CDRIpPbxCDRViews { get; set; }
        public DbSet<CDRQueueCallInfoView> CDRQueueCallInfoViews { get; set; }
        public DbSet<CDRQueueLogonGroupsView> CDRQueueLogonGroupsViews { get; set; }
        public DbSet<CDRQueueLogonStateView> CDRQueueLogonStateViews { get; set; }
        public DbSet<CDRQueuePersistentDataView> CDRQueuePersistentDataViews { get; set; }
        public DbSet<IpPbxGroupsView> IpPbxGroupsViews { get; set; }
        public DbSet<IpPbxInternalNumbersView> IpPbxInternalNumbersViews { get; set; }
        public DbSet<IpPbxMembershipView> IpPbxMembershipViews { get; set; }
        public DbSet<IpPbxPortNumberRangesView> IpPbxPortNumberRangesViews { get; set; }
        public DbSet<IpPbxPublicNumbersView> IpPbxPublicNumbersViews { get; set; }
        public DbSet<IpPbxUsersView> IpPbxUsersViews { get; set; }
    
        /// <summary>
        /// Runs the PreProcessing function import immediately with a task id and a date range. The
        /// returned int is the affected-row count reported by the provider, which can be -1 when
        /// the command suppresses row counts.
        /// </summary>
        public virtual int PreProcessing(Nullable<int> taskID, Nullable<System.DateTime> firstday, Nullable<System.DateTime> lastday)
        {
            // A null argument still needs a parameter so that the function receives all three
            // names, and building ObjectParameter with only a type sends a typed NULL. Example:
            // PreProcessing(7, null, d) binds TaskID = 7, firstday = NULL as datetime and lastday
            // = d.
            var taskIDParameter = taskID.HasValue ?
                new ObjectParameter("TaskID", taskID) :
                new ObjectParameter("TaskID", typeof(int));
    
            var firstdayParameter = firstday.HasValue ?
                new ObjectParameter("firstday", firstday) :
                new ObjectParameter("firstday", typeof(System.DateTime));
    
            var lastdayParameter = lastday.HasValue ?
                new ObjectParameter("lastday", lastday) :
                new ObjectParameter("lastday", typeof(System.DateTime));
    
            // The parameter name strings are checked against the model only at run time. Renaming
            // a parameter in the model therefore requires the matching string here to change too.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("PreProcessing", taskIDParameter, firstdayParameter, lastdayParameter);
        }
    
        /// <summary>
        /// Runs UpdateZeroConfig with a nullable flag after setting the command timeout, in
        /// seconds, to the given value. The timeout is stored on the shared ObjectContext, so later
        /// commands issued through this same instance inherit it, including DbSet queries and
        /// SaveChanges. Example: UpdateZeroConfig(true, 600) lets this call and later ones wait up
        /// to ten minutes; 0 means no limit for SQL Server commands.
        /// </summary>
        public virtual int UpdateZeroConfig(Nullable<bool> run, int timeout)
        {
            var runParameter = run.HasValue ?
                new ObjectParameter("run", run) :
                new ObjectParameter("run", typeof(bool));

            ((IObjectContextAdapter)this).ObjectContext.CommandTimeout = timeout;
    
            // The timeout has to be set before this line because ExecuteFunction creates and runs
            // its command immediately and reads the timeout at that moment.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("UpdateZeroConfig", runParameter);
        }
    
        /// <summary>
        /// Parameterless function import whose whole effect lives in the database. The returned int
        /// is only the affected-row count.
        /// </summary>
        public virtual int ConnectQueuesWithNumbers()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("ConnectQueuesWithNumbers");
        }
    
        /// <summary>
        /// EdmFunction ties this method to the composable function of the same name in the
        /// ReportConfigContext namespace. As a result the method can also appear inside a LINQ to
        /// Entities query and be translated there, not only be called directly.
        /// </summary>
        [EdmFunction("ReportConfigContext", "CreateCDRDumpReport")]
        public virtual IQueryable<CreateCDRDumpReport_Result> CreateCDRDumpReport(string lastday)
        {
            // The date arrives as a string and is forwarded unchanged. Nothing here parses or
            // checks its format.
            var lastdayParameter = lastday != null ?
                new ObjectParameter("lastday", lastday) :
                new ObjectParameter("lastday", typeof(string));
    
            // CreateQuery only builds an Entity SQL query, and nothing executes until the result
            // is enumerated. Further Where, OrderBy or Take calls are translated into the same
            // round trip, and each new enumeration runs the query again.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateCDRDumpReport_Result>("[ReportConfigContext].[CreateCDRDumpReport](@lastday)", lastdayParameter);
        }
    
        /// <summary>
        /// Same pattern as CreateCDRDumpReport, but with both ends of a date range, each an
        /// unparsed string. Either end may be null and is then sent as a typed NULL string.
        /// </summary>
        [EdmFunction("ReportConfigContext", "CreateCombinedDateIpPbxCDRDumpReport")]
        public virtual IQueryable<CreateCombinedDateIpPbxCDRDumpReport_Result> CreateCombinedDateIpPbxCDRDumpReport(string firstday, string lastday)
        {
            var firstdayParameter = firstday != null ?
                new ObjectParameter("firstday", firstday) :
                new ObjectParameter("firstday", typeof(string));
    
            var lastdayParameter = lastday != null ?
                new ObjectParameter("lastday", lastday) :
                new ObjectParameter("lastday", typeof(string));
    
            // The @ names in the Entity SQL text bind to the ObjectParameter names, so each text
            // name and its parameter name must stay identical.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateCombinedDateIpPbxCDRDumpReport_Result>("[ReportConfigContext].[CreateCombinedDateIpPbxCDRDumpReport](@firstday, @lastday)", firstdayParameter, lastdayParameter);
        }
    
        /// <summary>
        /// Handles its arguments exactly like CreateCombinedDateIpPbxCDRDumpReport and differs only
        /// in the function named in the query text and in the result type.
        /// </summary>
        [EdmFunction("ReportConfigContext", "CreateIpPbxCDRDumpReport")]
        public virtual IQueryable<CreateIpPbxCDRDumpReport_Result> CreateIpPbxCDRDumpReport(string firstday, string lastday)
        {
            var firstdayParameter = firstday != null ?
                new ObjectParameter("firstday", firstday) :
                new ObjectParameter("firstday", typeof(string));
    
            var lastdayParameter = lastday != null ?
                new ObjectParameter("lastday", lastday) :
                new ObjectParameter("lastday", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateIpPbxCDRDumpReport_Result>("[ReportConfigContext].[CreateIpPbxCDRDumpReport](@firstday, @lastday)", firstdayParameter, lastdayParameter);
        }
    
        /// <summary>
        /// Runs CreateLinkedServer with no arguments and returns the affected-row count. A
        /// server-side error surfaces as an exception thrown from ExecuteFunction.
        /// </summary>
        public virtual int CreateLinkedServer()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("CreateLinkedServer");
        }
    
        /// <summary>
        /// Report function keyed by a report configuration id plus firstday, lastday and range
        /// strings, with every null argument becoming a typed NULL. Example:
        /// CreateQueueAgentReport(12, f, l, null) binds ReportConfigID = 12, firstday = f, lastday
        /// = l and range = NULL as string.
        /// </summary>
        [EdmFunction("ReportConfigContext", "CreateQueueAgentReport")]
        public virtual IQueryable<CreateQueueAgentReport_Result> CreateQueueAgentReport(Nullable<int> reportConfigID, string firstday, string lastday, string range)
        {
            // Giving the empty parameter the int type keeps the Entity SQL call well typed even
            // when the caller supplies no id.
            var reportConfigIDParameter = reportConfigID.HasValue ?
                new ObjectParameter("ReportConfigID", reportConfigID) :
                new ObjectParameter("ReportConfigID", typeof(int));
    
            var firstdayParameter = firstday != null ?
                new ObjectParameter("firstday", firstday) :
                new ObjectParameter("firstday", typeof(string));
    
            var lastdayParameter = lastday != null ?
                new ObjectParameter("lastday", lastday) :
                new ObjectParameter("lastday", typeof(string));
    
            var rangeParameter = range != null ?
                new ObjectParameter("range", range) :
                new ObjectParameter("range", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateQueueAgentReport_Result>("[ReportConfigContext].[CreateQueueAgentReport](@ReportConfigID, @firstday, @lastday, @range)", reportConfigIDParameter, firstdayParameter, lastdayParameter, rangeParameter);
        }
    
        /// <summary>
        /// Takes the same four arguments as CreateQueueAgentReport and binds them under identical
        /// names, but returns rows of its own result type.
        /// </summary>
        [EdmFunction("ReportConfigContext", "CreateQueueAgentStateReport")]
        public virtual IQueryable<CreateQueueAgentStateReport_Result> CreateQueueAgentStateReport(Nullable<int> reportConfigID, string firstday, string lastday, string range)
        {
            var reportConfigIDParameter = reportConfigID.HasValue ?
                new ObjectParameter("ReportConfigID", reportConfigID) :
                new ObjectParameter("ReportConfigID", typeof(int));
    
            var firstdayParameter = firstday != null ?
                new ObjectParameter("firstday", firstday) :
                new ObjectParameter("firstday", typeof(string));
    
            var lastdayParameter = lastday != null ?
                new ObjectParameter("lastday", lastday) :
                new ObjectParameter("lastday", typeof(string));
    
            var rangeParameter = range != null ?
                new ObjectParameter("range", range) :
                new ObjectParameter("range", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateQueueAgentStateReport_Result>("[ReportConfigContext].[CreateQueueAgentStateReport](@ReportConfigID, @firstday, @lastday, @range)", reportConfigIDParameter, firstdayParameter, lastdayParameter, rangeParameter);
        }
    
        /// <summary>
        /// Same argument scheme again; only the function name in the query text and the result type
        /// differ from the two methods above.
        /// </summary>
        [EdmFunction("ReportConfigContext", "CreateQueueReport")]
        public virtual IQueryable<CreateQueueReport_Result> CreateQueueReport(Nullable<int> reportConfigID, string firstday, string lastday, string range)
        {
            var reportConfigIDParameter = reportConfigID.HasValue ?
                new ObjectParameter("ReportConfigID", reportConfigID) :
                new ObjectParameter("ReportConfigID", typeof(int));
    
            var firstdayParameter = firstday != null ?
                new ObjectParameter("firstday", firstday) :
                new ObjectParameter("firstday", typeof(string));
    
            var lastdayParameter = lastday != null ?
                new ObjectParameter("lastday", lastday) :
                new ObjectParameter("lastday", typeof(string));
    
            var rangeParameter = range != null ?
                new ObjectParameter("range", range) :
                new ObjectParameter("range", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateQueueReport_Result>("[ReportConfigContext].[CreateQueueReport](@ReportConfigID, @firstday, @lastday, @range)", reportConfigIDParameter, firstdayParameter, lastdayParameter, rangeParameter);
        }

        /// <summary>
        /// This method and the next four share the CreateQueueReport argument scheme. They differ
        /// only in the function name inside the Entity SQL text and in the generic result type, so
        /// those two must always be changed together.
        /// </summary>
        [EdmFunction("ReportConfigContext", "CreateVelvodexAgentInboundReport")]
        public virtual IQueryable<CreateVelvodexAgentInboundReport_Result> CreateVelvodexAgentInboundReport(Nullable<int> reportConfigID, string firstday, string lastday, string range)
        {
            var reportConfigIDParameter = reportConfigID.HasValue ?
                new ObjectParameter("ReportConfigID", reportConfigID) :
                new ObjectParameter("ReportConfigID", typeof(int));

            var firstdayParameter = firstday != null ?
                new ObjectParameter("firstday", firstday) :
                new ObjectParameter("firstday", typeof(string));

            var lastdayParameter = lastday != null ?
                new ObjectParameter("lastday", lastday) :
                new ObjectParameter("lastday", typeof(string));

            var rangeParameter = range != null ?
                new ObjectParameter("range", range) :
                new ObjectParameter("range", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateVelvodexAgentInboundReport_Result>("[ReportConfigContext].[CreateVelvodexAgentInboundReport](@ReportConfigID, @firstday, @lastday, @range)", reportConfigIDParameter, firstdayParameter, lastdayParameter, rangeParameter);
        }

        [EdmFunction("ReportConfigContext", "CreateVelvodexAgentInOutboundReport")]
        public virtual IQueryable<CreateVelvodexAgentInOutboundReport_Result> CreateVelvodexAgentInOutboundReport(Nullable<int> reportConfigID, string firstday, string lastday, string range)
        {
            var reportConfigIDParameter = reportConfigID.HasValue ?
                new ObjectParameter("ReportConfigID", reportConfigID) :
                new ObjectParameter("ReportConfigID", typeof(int));

            var firstdayParameter = firstday != null ?
                new ObjectParameter("firstday", firstday) :
                new ObjectParameter("firstday", typeof(string));

            var lastdayParameter = lastday != null ?
                new ObjectParameter("lastday", lastday) :
                new ObjectParameter("lastday", typeof(string));

            var rangeParameter = range != null ?
                new ObjectParameter("range", range) :
                new ObjectParameter("range", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateVelvodexAgentInOutboundReport_Result>("[ReportConfigContext].[CreateVelvodexAgentInOutboundReport](@ReportConfigID, @firstday, @lastday, @range)", reportConfigIDParameter, firstdayParameter, lastdayParameter, rangeParameter);
        }

        [EdmFunction("ReportConfigContext", "CreateVelvodexAgentInternalReport")]
        public virtual IQueryable<CreateVelvodexAgentInternalReport_Result> CreateVelvodexAgentInternalReport(Nullable<int> reportConfigID, string firstday, string lastday, string range)
        {
            var reportConfigIDParameter = reportConfigID.HasValue ?
                new ObjectParameter("ReportConfigID", reportConfigID) :
                new ObjectParameter("ReportConfigID", typeof(int));

            var firstdayParameter = firstday != null ?
                new ObjectParameter("firstday", firstday) :
                new ObjectParameter("firstday", typeof(string));

            var lastdayParameter = lastday != null ?
                new ObjectParameter("lastday", lastday) :
                new ObjectParameter("lastday", typeof(string));

            var rangeParameter = range != null ?
                new ObjectParameter("range", range) :
                new ObjectParameter("range", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateVelvodexAgentInternalReport_Result>("[ReportConfigContext].[CreateVelvodexAgentInternalReport](@ReportConfigID, @firstday, @lastday, @range)", reportConfigIDParameter, firstdayParameter, lastdayParameter, rangeParameter);
        }

        [EdmFunction("ReportConfigContext", "CreateVelvodexHotlineReport")]
        public virtual IQueryable<CreateVelvodexHotlineReport_Result> CreateVelvodexHotlineReport(Nullable<int> reportConfigID, string firstday, string lastday, string range)
        {
            var reportConfigIDParameter = reportConfigID.HasValue ?
                new ObjectParameter("ReportConfigID", reportConfigID) :
                new ObjectParameter("ReportConfigID", typeof(int));

            var firstdayParameter = firstday != null ?
                new ObjectParameter("firstday", firstday) :
                new ObjectParameter("firstday", typeof(string));

            var lastdayParameter = lastday != null ?
                new ObjectParameter("lastday", lastday) :
                new ObjectParameter("lastday", typeof(string));

            var rangeParameter = range != null ?
                new ObjectParameter("range", range) :
                new ObjectParameter("range", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateVelvodexHotlineReport_Result>("[ReportConfigContext].[CreateVelvodexHotlineReport](@ReportConfigID, @firstday, @lastday, @range)", reportConfigIDParameter, firstdayParameter, lastdayParameter, rangeParameter);
        }

        /// <summary>
        /// Last of the five methods sharing the CreateQueueReport argument binding; it is deferred
        /// like the others.
        /// </summary>
        [EdmFunction("ReportConfigContext", "CreateVelvodexItemisedBillReport")]
        public virtual IQueryable<CreateVelvodexItemisedBillReport_Result> CreateVelvodexItemisedBillReport(Nullable<int> reportConfigID, string firstday, string lastday, string range)
        {
            var reportConfigIDParameter = reportConfigID.HasValue ?
                new ObjectParameter("ReportConfigID", reportConfigID) :
                new ObjectParameter("ReportConfigID", typeof(int));

            var firstdayParameter = firstday != null ?
                new ObjectParameter("firstday", firstday) :
                new ObjectParameter("firstday", typeof(string));

            var lastdayParameter = lastday != null ?
                new ObjectParameter("lastday", lastday) :
                new ObjectParameter("lastday", typeof(string));

            var rangeParameter = range != null ?
                new ObjectParameter("range", range) :
                new ObjectParameter("range", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateVelvodexItemisedBillReport_Result>("[ReportConfigContext].[CreateVelvodexItemisedBillReport](@ReportConfigID, @firstday, @lastday, @range)", reportConfigIDParameter, firstdayParameter, lastdayParameter, rangeParameter);
        }

        /// <summary>
        /// Runs DataProtection for one task and returns a single string column. The ObjectResult is
        /// a forward-only reader that can be enumerated only once, and it keeps the command open
        /// until it is fully read or disposed.
        /// </summary>
        public virtual ObjectResult<string> DataProtection(Nullable<int> taskId)
        {
            var taskIdParameter = taskId.HasValue ?
                new ObjectParameter("TaskId", taskId) :
                new ObjectParameter("TaskId", typeof(int));
    
            // The generic ExecuteFunction runs the command immediately, even though the rows are
            // read lazily as the result is enumerated.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("DataProtection", taskIdParameter);
        }
    
        /// <summary>
        /// The return value is only the affected-row count reported by the provider; nothing in
        /// this class confirms what the function changed.
        /// </summary>
        public virtual int DeleteAllData()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("DeleteAllData");
        }
    
        /// <summary>
        /// The path string is passed through unchecked under the parameter name Path, and a null
        /// path is sent as a typed NULL string.
        /// </summary>
        public virtual int ExportCongiguration(string path)
        {
            var pathParameter = path != null ?
                new ObjectParameter("Path", path) :
                new ObjectParameter("Path", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("ExportCongiguration", pathParameter);
        }
    
        /// <summary>
        /// Composable function that yields one string column, hence IQueryable of string. It uses
        /// the parameter name ReportConfig_ID, while the report functions above use ReportConfigID,
        /// and each name must match its own function's declaration.
        /// </summary>
        [EdmFunction("ReportConfigContext", "GetAgentSummary")]
        public virtual IQueryable<string> GetAgentSummary(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[ReportConfigContext].[GetAgentSummary](@ReportConfig_ID)", reportConfig_IDParameter);
        }
    
        /// <summary>
        /// result is an output parameter supplied by the caller: create it with the name and CLR
        /// type the function declares, pass it in, and read result.Value after the call. The
        /// non-generic ExecuteFunction reads no result set, so the output value is available as
        /// soon as this method returns.
        /// </summary>
        public virtual int GetLastExecution(Nullable<int> taskID, ObjectParameter result)
        {
            var taskIDParameter = taskID.HasValue ?
                new ObjectParameter("TaskID", taskID) :
                new ObjectParameter("TaskID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("GetLastExecution", taskIDParameter, result);
        }
    
        /// <summary>
        /// Same shape as GetAgentSummary: one report configuration id goes in, and a deferred query
        /// of strings comes out.
        /// </summary>
        [EdmFunction("ReportConfigContext", "GetReportCallerFilters")]
        public virtual IQueryable<string> GetReportCallerFilters(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[ReportConfigContext].[GetReportCallerFilters](@ReportConfig_ID)", reportConfig_IDParameter);
        }
    
        [EdmFunction("ReportConfigContext", "GetReportCategoryFilters")]
        public virtual IQueryable<string> GetReportCategoryFilters(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[ReportConfigContext].[GetReportCategoryFilters](@ReportConfig_ID)", reportConfig_IDParameter);
        }
    
        [EdmFunction("ReportConfigContext", "GetReportNumbers")]
        public virtual IQueryable<string> GetReportNumbers(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[ReportConfigContext].[GetReportNumbers](@ReportConfig_ID)", reportConfig_IDParameter);
        }
    
        /// <summary>
        /// Unlike its neighbours, this function yields nullable booleans, so each row can be true,
        /// false or null. Example: FirstOrDefault on the result returns null both for an empty
        /// result and for a first row holding NULL, so a caller cannot tell those two cases apart
        /// that way.
        /// </summary>
        [EdmFunction("ReportConfigContext", "GetReportObfuscatedAgentNames")]
        public virtual IQueryable<Nullable<bool>> GetReportObfuscatedAgentNames(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            // The Entity SQL text names the same function as the EdmFunction attribute; both have
            // to be renamed together.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<bool>>("[ReportConfigContext].[GetReportObfuscatedAgentNames](@ReportConfig_ID)", reportConfig_IDParameter);
        }
    
        [EdmFunction("ReportConfigContext", "GetReportProjectFilters")]
        public virtual IQueryable<string> GetReportProjectFilters(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[ReportConfigContext].[GetReportProjectFilters](@ReportConfig_ID)", reportConfig_IDParameter);
        }
    
        [EdmFunction("ReportConfigContext", "GetReportQueueIDs")]
        public virtual IQueryable<string> GetReportQueueIDs(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[ReportConfigContext].[GetReportQueueIDs](@ReportConfig_ID)", reportConfig_IDParameter);
        }
    
        [EdmFunction("ReportConfigContext", "GetReportQueueNames")]
        public virtual IQueryable<string> GetReportQueueNames(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[ReportConfigContext].[GetReportQueueNames](@ReportConfig_ID)", reportConfig_IDParameter);
        }
    
        [EdmFunction("ReportConfigContext", "GetReportVelvodexGroupNames")]
        public virtual IQueryable<string> GetReportVelvodexGroupNames(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[ReportConfigContext].[GetReportVelvodexGroupNames](@ReportConfig_ID)", reportConfig_IDParameter);
        }
    
        /// <summary>
        /// Keyed by task id instead of report configuration id; returns rows of
        /// GetReportTypeByTaskID_Result.
        /// </summary>
        [EdmFunction("ReportConfigContext", "GetReportTypeByTaskID")]
        public virtual IQueryable<GetReportTypeByTaskID_Result> GetReportTypeByTaskID(Nullable<int> taskID)
        {
            var taskIDParameter = taskID.HasValue ?
                new ObjectParameter("TaskID", taskID) :
                new ObjectParameter("TaskID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<GetReportTypeByTaskID_Result>("[ReportConfigContext].[GetReportTypeByTaskID](@TaskID)", taskIDParameter);
        }
    
        /// <summary>
        /// Returns GetSLA_Result rows for one report configuration. Like the other CreateQuery
        /// wrappers, it runs again on every enumeration.
        /// </summary>
        [EdmFunction("ReportConfigContext", "GetSLA")]
        public virtual IQueryable<GetSLA_Result> GetSLA(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<GetSLA_Result>("[ReportConfigContext].[GetSLA](@ReportConfig_ID)", reportConfig_IDParameter);
        }
    
        /// <summary>
        /// No parameters. Returns strings at once through a single-use ObjectResult.
        /// </summary>
        public virtual ObjectResult<string> GetWrongTaskID()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("GetWrongTaskID");
        }
    
        /// <summary>
        /// Takes six optional inputs: three ints, a string id and a DateTime range, each sent as a
        /// typed NULL when absent. Unlike the CreateQuery wrappers, it runs at once and
        /// materializes HistoryCMDReport_Result rows through a single-pass ObjectResult.
        /// </summary>
        public virtual ObjectResult<HistoryCMDReport_Result> HistoryCMDReport(Nullable<int> createDay, Nullable<int> createWeek, Nullable<int> createMonth, string reportID, Nullable<System.DateTime> rangeStart, Nullable<System.DateTime> rangeEnd)
        {
            // Example: HistoryCMDReport(1, null, null, "r", s, e) binds CreateDay = 1, CreateWeek
            // and CreateMonth as NULL ints, ReportID = "r", RangeStart = s and RangeEnd = e.
            var createDayParameter = createDay.HasValue ?
                new ObjectParameter("CreateDay", createDay) :
                new ObjectParameter("CreateDay", typeof(int));
    
            var createWeekParameter = createWeek.HasValue ?
                new ObjectParameter("CreateWeek", createWeek) :
                new ObjectParameter("CreateWeek", typeof(int));
    
            var createMonthParameter = createMonth.HasValue ?
                new ObjectParameter("CreateMonth", createMonth) :
                new ObjectParameter("CreateMonth", typeof(int));
    
            // Reference-type arguments are tested against null rather than HasValue. An empty
            // string is not null, so it is sent as an actual value.
            var reportIDParameter = reportID != null ?
                new ObjectParameter("ReportID", reportID) :
                new ObjectParameter("ReportID", typeof(string));
    
            var rangeStartParameter = rangeStart.HasValue ?
                new ObjectParameter("RangeStart", rangeStart) :
                new ObjectParameter("RangeStart", typeof(System.DateTime));
    
            var rangeEndParameter = rangeEnd.HasValue ?
                new ObjectParameter("RangeEnd", rangeEnd) :
                new ObjectParameter("RangeEnd", typeof(System.DateTime));
    
            // Each row is materialized into HistoryCMDReport_Result as it is read, and the
            // database command stays open until enumeration finishes or the result is disposed.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<HistoryCMDReport_Result>("HistoryCMDReport", createDayParameter, createWeekParameter, createMonthParameter, reportIDParameter, rangeStartParameter, rangeEndParameter);
        }
    
        /// <summary>
        /// LoadAllData and the Load methods below are parameterless calls of identical shape. Each
        /// returns only the provider's affected-row count, and this class imposes no order between
        /// them.
        /// </summary>
        public virtual int LoadAllData()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadAllData");
        }
    
        public virtual int LoadCallNumbers()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadCallNumbers");
        }
    
        public virtual int LoadCategoryFilters()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadCategoryFilters");
        }
    
        public virtual int LoadDataProtectionEmployees()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadDataProtectionEmployees");
        }
    
        public virtual int LoadProjectFilters()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadProjectFilters");
        }
    
        public virtual int LoadQueueActiveFromTo()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadQueueActiveFromTo");
        }
    
        public virtual int LoadQueues()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadQueues");
        }
    
        public virtual int LoadSCallNumberActiveFromTo()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadSCallNumberActiveFromTo");
        }
    
        public virtual int LoadSCallNumbers()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadSCallNumbers");
        }
    
        public virtual int LoadVelvodexGroups()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadVelvodexGroups");
        }
    
        /// <summary>
        /// Binds the same three inputs as PreProcessing in the same way, but this function returns
        /// a result set of nullable ints, which comes back through ObjectResult instead of as a row
        /// count. Example: FirstOrDefault yields null when the result is empty or when the returned
        /// value is NULL.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> PostProcessing(Nullable<int> taskID, Nullable<System.DateTime> firstday, Nullable<System.DateTime> lastday)
        {
            var taskIDParameter = taskID.HasValue ?
                new ObjectParameter("TaskID", taskID) :
                new ObjectParameter("TaskID", typeof(int));
    
            var firstdayParameter = firstday.HasValue ?
                new ObjectParameter("firstday", firstday) :
                new ObjectParameter("firstday", typeof(System.DateTime));
    
            var lastdayParameter = lastday.HasValue ?
                new ObjectParameter("lastday", lastday) :
                new ObjectParameter("lastday", typeof(System.DateTime));
    
            // The ObjectResult can be enumerated only once, so a caller that needs the value twice
            // must copy it first.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("PostProcessing", taskIDParameter, firstdayParameter, lastdayParameter);
        }
    
        /// <summary>
        /// Parameterless. Entities already tracked by this context are not refreshed by the call,
        /// so they may hold stale values until they are reloaded.
        /// </summary>
        public virtual int ResetToTheFactorySettings()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("ResetToTheFactorySettings");
        }
    
        /// <summary>
        /// Parameterless call that returns the affected-row count.
        /// </summary>
        public virtual int UpdateAutoSQLServerLanguage()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("UpdateAutoSQLServerLanguage");
        }

        /// <summary>
        /// ConnectionType is passed through as a string, with null becoming a typed NULL; no
        /// validation of allowed values happens here.
        /// </summary>
        public virtual int UpdateViews(string connectionType)
        {
            var connectionTypeParameter = connectionType != null ?
                new ObjectParameter("ConnectionType", connectionType) :
                new ObjectParameter("ConnectionType", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("UpdateViews", connectionTypeParameter);
        }
    }
}

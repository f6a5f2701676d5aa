/*
 * Gives Entity Framework 6 access to a report-configuration database whose model comes from
 * mapping metadata rather than from code, so every entity set, procedure and function here is
 * bound by name to an element of that model. Entity sets give tracked LINQ access to the mapped
 * types. Methods that call ExecuteFunction run a stored procedure at once and return either an
 * affected-row count or a one-pass ObjectResult. Methods marked DbFunction build a deferred,
 * composable query that runs only when enumerated. Every wrapper turns its arguments into named
 * ObjectParameter objects, sending null as a typed NULL, and all of them share the ObjectContext
 * that sits under this DbContext.
 */
namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    using System.Linq;
    
    /// <summary>
    /// One instance holds one connection and one change tracker, as with any DbContext, so it
    /// serves a single unit of work and should be disposed when that work ends. Queries and results
    /// it returns stay tied to it until then.
    /// </summary>
    public class ReportConfigContext2005 : DbContext
    {
        /// <summary>
        /// Accepts either a name=... reference or a full connection string. Because OnModelCreating
        /// refuses to build a model from code, the string must be an entity connection string that
        /// carries the model metadata. A plain database connection string makes the first use of
        /// the context throw.
        /// </summary>
        public ReportConfigContext2005(string conn) : base(conn)
        {
        }

        /// <summary>
        /// Reads the connection string named ReportConfigContext2005 from the application
        /// configuration. The name= prefix makes a missing entry an error instead of a fallback to
        /// a database chosen by convention.
        /// </summary>
        public ReportConfigContext2005() : base("name=ReportConfigContext2005")
        {
        }
    
        /// <summary>
        /// Entity Framework only calls this when it is about to build the model from code, which
        /// happens when the connection string lacks model metadata.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here stops Entity Framework from inventing a model by convention and then
            // mismatching the real database. The exception tells the caller to supply a connection
            // string that points at the mapping metadata.
            throw new UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// DbContext assigns each of these sets during construction, which is why they have
        /// setters. They are virtual so a subclass or mocking library can replace them. Each set's
        /// element type and its table or view mapping come from the model metadata, not from this
        /// class.
        /// </summary>
        public virtual DbSet<Alias> Aliases { get; set; }
        public virtual DbSet<CallerFilter> CallerFilters { get; set; }
        public virtual DbSet<CallHistory> CallHistories { get; set; }
        public virtual DbSet<CallNumber> CallNumbers { get; set; }
        public virtual DbSet<CategoryFilter> CategoryFilters { get; set; }
        public virtual DbSet<Column> Columns { get; set; }
        public virtual DbSet<ColumnName> ColumnNames { get; set; }
        public virtual DbSet<ColumnPosition> ColumnPositions { get; set; }
        public virtual DbSet<ConnectionConfig> ConnectionConfigs { get; set; }
        public virtual DbSet<CustomFilter> CustomFilters { get; set; }
        public virtual DbSet<CustomFilterField> CustomFilterFields { get; set; }
        public virtual DbSet<CustomFilterOption> CustomFilterOptions { get; set; }
        public virtual DbSet<CustomPosition> CustomPositions { get; set; }
        public virtual DbSet<Language> Languages { get; set; }
        public virtual DbSet<ProjectFilter> ProjectFilters { get; set; }
        public virtual DbSet<QNumber> QNumbers { get; set; }
        public virtual DbSet<Queue> Queues { get; set; }
        public virtual DbSet<ReportConfig> ReportConfigs { get; set; }
        public virtual DbSet<ReportPosition> ReportPositions { get; set; }
        public virtual DbSet<ReportTemplate> ReportTemplates { get; set; }
        public virtual DbSet<ReportType> ReportTypes { get; set; }
        public virtual DbSet<Run> Runs { get; set; }
        public virtual DbSet<SCallNumber> SCallNumbers { get; set; }
        public virtual DbSet<SchemaVersion> SchemaVersions { get; set; }
        public virtual DbSet<SqlServerLanguage> SqlServerLanguages { get; set; }
        public virtual DbSet<VelvodexGroup> VelvodexGroups { get; set; }
        public virtual DbSet<MailServerCategory> MailServerCategories { get; set; }
        public virtual DbSet<MailServerKeyValue> MailServerKeyValues { get; set; }
        /// <summary>
        /// These sets and the ones below are read through the same DbSet API as the tables above.
        /// Whether SaveChanges can write to any of them depends on how the model maps it, not on
        /// anything in this class.
        /// </summary>
        public virtual DbSet<AllReport> AllReports { get; set; }
        public virtual DbSet<CDRCDRView> CDRCDRViews { get; set; }
        public virtual DbSet<CDRCDRViewEx> CDRCDRViewExes { get; set; }
        public virtual DbSet<CDRIpPbxCDRCustomView> CDRIpPbxCDRCustomViews { get; set; }
        public virtual DbSet<CDRIpPbxCDRView> CDRIpPbxCDRViews { get; set; }
        public virtual DbSet<CDRQueueCallInfoView> CDRQueueCallInfoViews { get; set; }
        public virtual DbSet<CDRQueueLogonGroupsView> CDRQueueLogonGroupsViews { get; set; }
        public virtual DbSet<CDRQueueLogonStateView> CDRQueueLogonStateViews { get; set; }
        public virtual DbSet<CDRQueuePersistentDataView> CDRQueuePersistentDataViews { get; set; }
        public virtual DbSet<IpPbxGroupsView> IpPbxGroupsViews { get; set; }
        public virtual DbSet<IpPbxInternalNumbersView> IpPbxInternalNumbersViews { get; set; }
        public virtual DbSet<IpPbxMembershipView> IpPbxMembershipViews { get; set; }
        public virtual DbSet<IpPbxPublicNumbersView> IpPbxPublicNumbersViews { get; set; }
        public virtual DbSet<IpPbxUsersView> IpPbxUsersViews { get; set; }
        public virtual DbSet<Task> Tasks { get; set; }
        public virtual DbSet<DataProtectionEmployee> DataProtectionEmployees { get; set; }
        public virtual DbSet<DataProtectionRetentionPeriod> DataProtectionRetentionPeriods { get; set; }
    
        /// <summary>
        /// Runs the GetLastExecution procedure for one task. The wanted value comes back through
        /// the caller-supplied result parameter. That parameter must be created with the output
        /// parameter's name and CLR type as the function import declares them, and its Value is
        /// read after this call returns. The int returned is the store's affected-row count, not
        /// that value.
        /// </summary>
        public virtual int GetLastExecution(Nullable<int> taskID, ObjectParameter result)
        {
            // A null taskID becomes a parameter that has only a type, so the procedure receives
            // SQL NULL instead of the call failing. The same pattern repeats in every wrapper
            // below for nullable and reference arguments.
            var taskIDParameter = taskID.HasValue ?
                new ObjectParameter("TaskID", taskID) :
                new ObjectParameter("TaskID", typeof(int));
    
            // ExecuteFunction resolves the unqualified name against the model's default container
            // and runs the procedure at once on this context's connection.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("GetLastExecution", taskIDParameter, result);
        }
    
        /// <summary>
        /// Runs a parameterless procedure at once. As with the other int-returning wrappers, the
        /// result is the row count reported by the server, which is -1 when the procedure
        /// suppresses row counts.
        /// </summary>
        public virtual int LoadAllData()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadAllData");
        }
    
        /// <summary>
        /// connectionType is forwarded as text without any check. A null reaches the procedure as
        /// SQL NULL, and the procedure alone decides how to treat a null or unknown value.
        /// </summary>
        public virtual int UpdateViews(string connectionType)
        {
            var connectionTypeParameter = connectionType != null ?
                new ObjectParameter("ConnectionType", connectionType) :
                new ObjectParameter("ConnectionType", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("UpdateViews", connectionTypeParameter);
        }
    
        /// <summary>
        /// An immediate, argument-free procedure call with no result set. An error raised inside
        /// the procedure surfaces here as an Entity Framework command execution exception.
        /// </summary>
        public virtual int ConnectQueuesWithNumbers()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("ConnectQueuesWithNumbers");
        }

        /// <summary>
        /// The DbFunction attribute names the model function, so LINQ to Entities can translate
        /// calls to this method inside another query. Called directly, it returns an IQueryable
        /// whose Entity SQL runs only when enumerated. Any Where or Select added afterwards is
        /// folded into that same server query.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "CreateCDRDumpReport")]
        public virtual IQueryable<CreateCDRDumpReport_Result> CreateCDRDumpReport(string lastday)
        {
            // lastday is sent as a string, so its format must be one the database function can
            // parse. Nothing here validates it, and a bad value only fails when the query runs.
            var lastdayParameter = lastday != null ?
                new ObjectParameter("lastday", lastday) :
                new ObjectParameter("lastday", typeof(string));
    
            // The Entity SQL qualifies the function with the container name and binds @lastday by
            // the ObjectParameter's name. The placeholder, the parameter name and the function
            // signature in the model must therefore stay in step.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateCDRDumpReport_Result>("[ReportConfigContext2005].[CreateCDRDumpReport](@lastday)", lastdayParameter);
        }

        /// <summary>
        /// Uses the same deferred pattern with a period given as two strings. Parameters are bound
        /// by name, so their order in the argument list does not matter, but each name must match
        /// its placeholder.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "CreateCombinedDateIpPbxCDRDumpReport")]
        public virtual IQueryable<CreateCombinedDateIpPbxCDRDumpReport_Result> CreateCombinedDateIpPbxCDRDumpReport(string firstday, string lastday)
        {
            var firstdayParameter = firstday != null ?
                new ObjectParameter("firstday", firstday) :
                new ObjectParameter("firstday", typeof(string));
    
            var lastdayParameter = lastday != null ?
                new ObjectParameter("lastday", lastday) :
                new ObjectParameter("lastday", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateCombinedDateIpPbxCDRDumpReport_Result>("[ReportConfigContext2005].[CreateCombinedDateIpPbxCDRDumpReport](@firstday, @lastday)", firstdayParameter, lastdayParameter);
        }

        /// <summary>
        /// Takes the same firstday/lastday pair as the combined variant but maps to a separate
        /// model function with its own result type. The two are not interchangeable even though
        /// their signatures match.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "CreateIpPbxCDRDumpReport")]
        public virtual IQueryable<CreateIpPbxCDRDumpReport_Result> CreateIpPbxCDRDumpReport(string firstday, string lastday)
        {
            var firstdayParameter = firstday != null ?
                new ObjectParameter("firstday", firstday) :
                new ObjectParameter("firstday", typeof(string));
    
            var lastdayParameter = lastday != null ?
                new ObjectParameter("lastday", lastday) :
                new ObjectParameter("lastday", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateIpPbxCDRDumpReport_Result>("[ReportConfigContext2005].[CreateIpPbxCDRDumpReport](@firstday, @lastday)", firstdayParameter, lastdayParameter);
        }
    
        /// <summary>
        /// Runs the CreateLinkedServer procedure at once with no arguments. Its effect and the
        /// permissions it needs are defined entirely by the procedure; this wrapper only forwards
        /// the call.
        /// </summary>
        public virtual int CreateLinkedServer()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("CreateLinkedServer");
        }

        /// <summary>
        /// First of several report functions with the signature (ReportConfigID, firstday, lastday,
        /// range). The ID is a nullable int, the days are strings and range is forwarded as text.
        /// Each of these functions returns its own result type.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "CreateQueueAgentReport")]
        public virtual IQueryable<CreateQueueAgentReport_Result> CreateQueueAgentReport(Nullable<int> reportConfigID, string firstday, string lastday, string range)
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
    
            // The two literals are joined into one Entity SQL string before use, and the break
            // inside @range does not change the placeholder. An edit here must keep the joined
            // text intact, or the query will reference a parameter that does not exist.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateQueueAgentReport_Result>("[ReportConfigContext2005].[CreateQueueAgentReport](@ReportConfigID, @firstday, @lastday, @" +
                    "range)", reportConfigIDParameter, firstdayParameter, lastdayParameter, rangeParameter);
        }

        /// <summary>
        /// Handles its parameters exactly as CreateQueueAgentReport does; only the model function
        /// and the result type differ. A query built from one cannot be reused as the other.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "CreateQueueReport")]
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
    
            // As above, the split literal joins back into @range. All four parameters are
            // supplied, and all four placeholders must appear in the joined text.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateQueueReport_Result>("[ReportConfigContext2005].[CreateQueueReport](@ReportConfigID, @firstday, @lastday, @ran" +
                    "ge)", reportConfigIDParameter, firstdayParameter, lastdayParameter, rangeParameter);
        }

        /// <summary>
        /// Inbound variant of the Velvodex agent reports. Because it is deferred, an error from the
        /// database function, such as an unparsable date string, appears when the query is
        /// enumerated, not when this method returns.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "CreateVelvodexAgentInboundReport")]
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
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateVelvodexAgentInboundReport_Result>("[ReportConfigContext2005].[CreateVelvodexAgentInboundReport](@ReportConfigID, @firstday," +
                    " @lastday, @range)", reportConfigIDParameter, firstdayParameter, lastdayParameter, rangeParameter);
        }

        /// <summary>
        /// Because the result is an IQueryable and not a materialised list, enumerating it twice
        /// (for example calling ToList twice) runs the database function twice.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "CreateVelvodexAgentInOutboundReport")]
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
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateVelvodexAgentInOutboundReport_Result>("[ReportConfigContext2005].[CreateVelvodexAgentInOutboundReport](@ReportConfigID, @fi" +
                    "rstday, @lastday, @range)", reportConfigIDParameter, firstdayParameter, lastdayParameter, rangeParameter);
        }

        /// <summary>
        /// A null reportConfigID is still sent as a typed NULL int, so the function is always
        /// called with all four arguments. Any defaulting happens inside the function.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "CreateVelvodexAgentInternalReport")]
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
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateVelvodexAgentInternalReport_Result>("[ReportConfigContext2005].[CreateVelvodexAgentInternalReport](@ReportConfigID, @firs" +
                    "tday, @lastday, @range)", reportConfigIDParameter, firstdayParameter, lastdayParameter, rangeParameter);
        }

        /// <summary>
        /// The result can be paged, sorted or filtered with LINQ. Those operators are translated
        /// into the same Entity SQL statement that wraps the function call, instead of being run in
        /// memory.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "CreateVelvodexAgentOutboundReport")]
        public virtual IQueryable<CreateVelvodexAgentOutboundReport_Result> CreateVelvodexAgentOutboundReport(Nullable<int> reportConfigID, string firstday, string lastday, string range)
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
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateVelvodexAgentOutboundReport_Result>("[ReportConfigContext2005].[CreateVelvodexAgentOutboundReport](@ReportConfigID, @fir" +
                    "stday, @lastday, @range)", reportConfigIDParameter, firstdayParameter, lastdayParameter, rangeParameter);
        }

        /// <summary>
        /// The returned query is tied to this context. It must be enumerated before the context is
        /// disposed, or enumeration fails.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "CreateVelvodexHotlineReport")]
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
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateVelvodexHotlineReport_Result>("[ReportConfigContext2005].[CreateVelvodexHotlineReport](@ReportConfigID, @firstday, @las" +
                    "tday, @range)", reportConfigIDParameter, firstdayParameter, lastdayParameter, rangeParameter);
        }
    
        /// <summary>
        /// Runs the DeleteAllData procedure at once, with no argument to limit its scope. Entities
        /// already loaded into this context are not refreshed, so they may no longer match the
        /// database afterwards.
        /// </summary>
        public virtual int DeleteAllData()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("DeleteAllData");
        }
    
        /// <summary>
        /// The procedure name ExportCongiguration must match the function import exactly for the
        /// lookup to succeed. path is forwarded as text, and a null is sent as SQL NULL.
        /// </summary>
        public virtual int ExportCongiguration(string path)
        {
            var pathParameter = path != null ?
                new ObjectParameter("Path", path) :
                new ObjectParameter("Path", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("ExportCongiguration", pathParameter);
        }

        /// <summary>
        /// Yields single string values rather than entities. CreateQuery&lt;string&gt; needs the
        /// function to return one scalar column per row, and the query still runs only when
        /// enumerated.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "GetAgentSummary")]
        public virtual IQueryable<string> GetAgentSummary(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[ReportConfigContext2005].[GetAgentSummary](@ReportConfig_ID)", reportConfig_IDParameter);
        }

        /// <summary>
        /// One of a family of per-configuration lookups. Their parameter is named ReportConfig_ID,
        /// with an underscore, unlike ReportConfigID in the report functions, and each name must
        /// match its own function's signature.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "GetReportCallerFilters")]
        public virtual IQueryable<string> GetReportCallerFilters(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[ReportConfigContext2005].[GetReportCallerFilters](@ReportConfig_ID)", reportConfig_IDParameter);
        }

        /// <summary>
        /// No check is made here that the configuration ID exists. Whatever the function returns
        /// for an unknown or null ID is passed straight through.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "GetReportCategoryFilters")]
        public virtual IQueryable<string> GetReportCategoryFilters(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[ReportConfigContext2005].[GetReportCategoryFilters](@ReportConfig_ID)", reportConfig_IDParameter);
        }

        /// <summary>
        /// Deferred like the other lookups, so it must be enumerated while the context is alive. A
        /// Where composed on it filters on the server.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "GetReportNumbers")]
        public virtual IQueryable<string> GetReportNumbers(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[ReportConfigContext2005].[GetReportNumbers](@ReportConfig_ID)", reportConfig_IDParameter);
        }

        /// <summary>
        /// Unlike its sibling lookups, this yields nullable bool values. A NULL from the function
        /// arrives as null, not false, so the caller has to choose how to treat that case.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "GetReportObfuscatedAgentNames")]
        public virtual IQueryable<Nullable<bool>> GetReportObfuscatedAgentNames(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<bool>>("[ReportConfigContext2005].[GetReportObfuscatedAgentNames](@ReportConfig_ID)", reportConfig_IDParameter);
        }

        /// <summary>
        /// Has the same shape as the other per-configuration string lookups. The function name in
        /// the attribute must match the name inside the Entity SQL text, or LINQ translation and
        /// direct calls disagree.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "GetReportProjectFilters")]
        public virtual IQueryable<string> GetReportProjectFilters(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[ReportConfigContext2005].[GetReportProjectFilters](@ReportConfig_ID)", reportConfig_IDParameter);
        }

        /// <summary>
        /// Queue IDs come back typed as strings, not integers, so a caller needing numbers has to
        /// parse each value.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "GetReportQueueIDs")]
        public virtual IQueryable<string> GetReportQueueIDs(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[ReportConfigContext2005].[GetReportQueueIDs](@ReportConfig_ID)", reportConfig_IDParameter);
        }

        /// <summary>
        /// Takes the same key as GetReportQueueIDs, but the two are separate queries. Nothing here
        /// guarantees that their rows come back in matching order.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "GetReportQueueNames")]
        public virtual IQueryable<string> GetReportQueueNames(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[ReportConfigContext2005].[GetReportQueueNames](@ReportConfig_ID)", reportConfig_IDParameter);
        }

        /// <summary>
        /// Yields group names for one configuration as strings, deferred until enumeration like the
        /// other lookups.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "GetReportVelvodexGroupNames")]
        public virtual IQueryable<string> GetReportVelvodexGroupNames(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<string>("[ReportConfigContext2005].[GetReportVelvodexGroupNames](@ReportConfig_ID)", reportConfig_IDParameter);
        }

        /// <summary>
        /// Keyed by task ID instead of a report configuration ID, and returns a complex result
        /// type. The function itself imposes no single-row rule, so the caller's choice of First or
        /// Single decides what happens on zero or several rows.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "GetReportTypeByTaskID")]
        public virtual IQueryable<GetReportTypeByTaskID_Result> GetReportTypeByTaskID(Nullable<int> taskID)
        {
            var taskIDParameter = taskID.HasValue ?
                new ObjectParameter("TaskID", taskID) :
                new ObjectParameter("TaskID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<GetReportTypeByTaskID_Result>("[ReportConfigContext2005].[GetReportTypeByTaskID](@TaskID)", taskIDParameter);
        }

        /// <summary>
        /// Returns GetSLA_Result rows for one configuration as a deferred, composable query. A null
        /// ID reaches the function as a NULL int.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "GetSLA")]
        public virtual IQueryable<GetSLA_Result> GetSLA(Nullable<int> reportConfig_ID)
        {
            var reportConfig_IDParameter = reportConfig_ID.HasValue ?
                new ObjectParameter("ReportConfig_ID", reportConfig_ID) :
                new ObjectParameter("ReportConfig_ID", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<GetSLA_Result>("[ReportConfigContext2005].[GetSLA](@ReportConfig_ID)", reportConfig_IDParameter);
        }
    
        /// <summary>
        /// Unlike the DbFunction methods, this runs at once and returns an ObjectResult. That
        /// result streams rows from an open reader and can be enumerated only once; a second
        /// enumeration throws.
        /// </summary>
        public virtual ObjectResult<string> GetWrongTaskID()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("GetWrongTaskID");
        }
    
        /// <summary>
        /// Takes three nullable int options, a report ID string and a nullable date range. Unlike
        /// the report functions, the dates here are real DateTime values, so no string format is
        /// involved. Results come back as a one-pass ObjectResult.
        /// </summary>
        public virtual ObjectResult<HistoryCMDReport_Result> HistoryCMDReport(Nullable<int> createDay, Nullable<int> createWeek, Nullable<int> createMonth, string reportID, Nullable<System.DateTime> rangeStart, Nullable<System.DateTime> rangeEnd)
        {
            var createDayParameter = createDay.HasValue ?
                new ObjectParameter("CreateDay", createDay) :
                new ObjectParameter("CreateDay", typeof(int));
    
            var createWeekParameter = createWeek.HasValue ?
                new ObjectParameter("CreateWeek", createWeek) :
                new ObjectParameter("CreateWeek", typeof(int));
    
            var createMonthParameter = createMonth.HasValue ?
                new ObjectParameter("CreateMonth", createMonth) :
                new ObjectParameter("CreateMonth", typeof(int));
    
            var reportIDParameter = reportID != null ?
                new ObjectParameter("ReportID", reportID) :
                new ObjectParameter("ReportID", typeof(string));
    
            // A missing RangeStart or RangeEnd is sent as a NULL datetime. How an open-ended range
            // is handled is left to the procedure.
            var rangeStartParameter = rangeStart.HasValue ?
                new ObjectParameter("RangeStart", rangeStart) :
                new ObjectParameter("RangeStart", typeof(System.DateTime));
    
            var rangeEndParameter = rangeEnd.HasValue ?
                new ObjectParameter("RangeEnd", rangeEnd) :
                new ObjectParameter("RangeEnd", typeof(System.DateTime));
    
            // The procedure runs when this line executes, but rows are read as the ObjectResult is
            // enumerated. The context must stay undisposed until enumeration finishes.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<HistoryCMDReport_Result>("HistoryCMDReport", createDayParameter, createWeekParameter, createMonthParameter, reportIDParameter, rangeStartParameter, rangeEndParameter);
        }
    
        /// <summary>
        /// This and the Load methods that follow are immediate, argument-free procedure calls that
        /// return the affected-row count. Rows they change are not reflected in entities this
        /// context already tracks until those entities are reloaded.
        /// </summary>
        public virtual int LoadCallNumbers()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadCallNumbers");
        }
    
        /// <summary>
        /// Calls the LoadCategoryFilters procedure at once. Its effect is defined entirely by the
        /// procedure; this wrapper passes no input.
        /// </summary>
        public virtual int LoadCategoryFilters()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadCategoryFilters");
        }
    
        /// <summary>
        /// Calls the LoadProjectFilters procedure at once with no arguments and returns the
        /// server's row count.
        /// </summary>
        public virtual int LoadProjectFilters()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadProjectFilters");
        }
    
        /// <summary>
        /// The ActiveFromTo loaders are separate procedures from LoadQueues and LoadSCallNumbers.
        /// This class imposes no call order among them, so any dependency between them has to be
        /// kept by the caller.
        /// </summary>
        public virtual int LoadQueueActiveFromTo()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadQueueActiveFromTo");
        }
    
        /// <summary>
        /// Calls LoadQueues at once. A failure inside the procedure surfaces here as an exception
        /// instead of a special return value.
        /// </summary>
        public virtual int LoadQueues()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadQueues");
        }
    
        /// <summary>
        /// This is a separate procedure call from LoadSCallNumbers below. The two are not combined
        /// or sequenced by this method.
        /// </summary>
        public virtual int LoadSCallNumberActiveFromTo()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadSCallNumberActiveFromTo");
        }
    
        /// <summary>
        /// Calls LoadSCallNumbers at once and returns the row count reported by the server.
        /// </summary>
        public virtual int LoadSCallNumbers()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadSCallNumbers");
        }
    
        /// <summary>
        /// Calls LoadVelvodexGroups at once with no arguments. Its effect on the VelvodexGroups set
        /// is only visible to this context after a fresh query.
        /// </summary>
        public virtual int LoadVelvodexGroups()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("LoadVelvodexGroups");
        }
    
        /// <summary>
        /// Returns a one-pass ObjectResult of nullable ints, so a NULL value from the procedure
        /// arrives as null rather than 0.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> PostProcessing(Nullable<int> taskID, Nullable<System.DateTime> firstday, Nullable<System.DateTime> lastday)
        {
            var taskIDParameter = taskID.HasValue ?
                new ObjectParameter("TaskID", taskID) :
                new ObjectParameter("TaskID", typeof(int));
    
            // Here firstday and lastday are DateTime values, unlike the string dates of the report
            // functions, so they reach the procedure with a date type. A null sends a NULL
            // datetime.
            var firstdayParameter = firstday.HasValue ?
                new ObjectParameter("firstday", firstday) :
                new ObjectParameter("firstday", typeof(System.DateTime));
    
            var lastdayParameter = lastday.HasValue ?
                new ObjectParameter("lastday", lastday) :
                new ObjectParameter("lastday", typeof(System.DateTime));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("PostProcessing", taskIDParameter, firstdayParameter, lastdayParameter);
        }
    
        /// <summary>
        /// Shares PostProcessing's three arguments but returns only the affected-row count. Any
        /// rows the procedure selects are discarded by this wrapper.
        /// </summary>
        public virtual int PreProcessing(Nullable<int> taskID, Nullable<System.DateTime> firstday, Nullable<System.DateTime> lastday)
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
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("PreProcessing", taskIDParameter, firstdayParameter, lastdayParameter);
        }
    
        /// <summary>
        /// Runs at once with no arguments and asks for no confirmation. As with DeleteAllData,
        /// entities already tracked by this context are not updated to reflect the change.
        /// </summary>
        public virtual int ResetToTheFactorySettings()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("ResetToTheFactorySettings");
        }
    
        /// <summary>
        /// These sp_ wrappers map to SQL Server's database diagram procedures. definition is the
        /// diagram's binary content, and a null byte array becomes a NULL varbinary parameter.
        /// </summary>
        public virtual int sp_alterdiagram(string diagramname, Nullable<int> owner_id, Nullable<int> version, byte[] definition)
        {
            var diagramnameParameter = diagramname != null ?
                new ObjectParameter("diagramname", diagramname) :
                new ObjectParameter("diagramname", typeof(string));
    
            var owner_idParameter = owner_id.HasValue ?
                new ObjectParameter("owner_id", owner_id) :
                new ObjectParameter("owner_id", typeof(int));
    
            var versionParameter = version.HasValue ?
                new ObjectParameter("version", version) :
                new ObjectParameter("version", typeof(int));
    
            var definitionParameter = definition != null ?
                new ObjectParameter("definition", definition) :
                new ObjectParameter("definition", typeof(byte[]));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_alterdiagram", diagramnameParameter, owner_idParameter, versionParameter, definitionParameter);
        }
    
        /// <summary>
        /// Takes the same four parameters as sp_alterdiagram. An owner_id or version left null is
        /// sent as NULL, and the procedure applies its own handling.
        /// </summary>
        public virtual int sp_creatediagram(string diagramname, Nullable<int> owner_id, Nullable<int> version, byte[] definition)
        {
            var diagramnameParameter = diagramname != null ?
                new ObjectParameter("diagramname", diagramname) :
                new ObjectParameter("diagramname", typeof(string));
    
            var owner_idParameter = owner_id.HasValue ?
                new ObjectParameter("owner_id", owner_id) :
                new ObjectParameter("owner_id", typeof(int));
    
            var versionParameter = version.HasValue ?
                new ObjectParameter("version", version) :
                new ObjectParameter("version", typeof(int));
    
            var definitionParameter = definition != null ?
                new ObjectParameter("definition", definition) :
                new ObjectParameter("definition", typeof(byte[]));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_creatediagram", diagramnameParameter, owner_idParameter, versionParameter, definitionParameter);
        }
    
        /// <summary>
        /// Identifies the diagram by name and owner only, and returns the affected-row count rather
        /// than any status the procedure produces.
        /// </summary>
        public virtual int sp_dropdiagram(string diagramname, Nullable<int> owner_id)
        {
            var diagramnameParameter = diagramname != null ?
                new ObjectParameter("diagramname", diagramname) :
                new ObjectParameter("diagramname", typeof(string));
    
            var owner_idParameter = owner_id.HasValue ?
                new ObjectParameter("owner_id", owner_id) :
                new ObjectParameter("owner_id", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_dropdiagram", diagramnameParameter, owner_idParameter);
        }
    
        /// <summary>
        /// Returns a one-pass result of sp_helpdiagramdefinition_Result rows, which must be read
        /// before this context is disposed.
        /// </summary>
        public virtual ObjectResult<sp_helpdiagramdefinition_Result> sp_helpdiagramdefinition(string diagramname, Nullable<int> owner_id)
        {
            var diagramnameParameter = diagramname != null ?
                new ObjectParameter("diagramname", diagramname) :
                new ObjectParameter("diagramname", typeof(string));
    
            var owner_idParameter = owner_id.HasValue ?
                new ObjectParameter("owner_id", owner_id) :
                new ObjectParameter("owner_id", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_helpdiagramdefinition_Result>("sp_helpdiagramdefinition", diagramnameParameter, owner_idParameter);
        }
    
        /// <summary>
        /// With both arguments null, the procedure receives two NULLs, and the rows it returns then
        /// depend on its own rules.
        /// </summary>
        public virtual ObjectResult<sp_helpdiagrams_Result> sp_helpdiagrams(string diagramname, Nullable<int> owner_id)
        {
            var diagramnameParameter = diagramname != null ?
                new ObjectParameter("diagramname", diagramname) :
                new ObjectParameter("diagramname", typeof(string));
    
            var owner_idParameter = owner_id.HasValue ?
                new ObjectParameter("owner_id", owner_id) :
                new ObjectParameter("owner_id", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_helpdiagrams_Result>("sp_helpdiagrams", diagramnameParameter, owner_idParameter);
        }
    
        /// <summary>
        /// All three values are forwarded as given. The new name is not checked here for null or
        /// for clashes with existing diagrams.
        /// </summary>
        public virtual int sp_renamediagram(string diagramname, Nullable<int> owner_id, string new_diagramname)
        {
            var diagramnameParameter = diagramname != null ?
                new ObjectParameter("diagramname", diagramname) :
                new ObjectParameter("diagramname", typeof(string));
    
            var owner_idParameter = owner_id.HasValue ?
                new ObjectParameter("owner_id", owner_id) :
                new ObjectParameter("owner_id", typeof(int));
    
            var new_diagramnameParameter = new_diagramname != null ?
                new ObjectParameter("new_diagramname", new_diagramname) :
                new ObjectParameter("new_diagramname", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_renamediagram", diagramnameParameter, owner_idParameter, new_diagramnameParameter);
        }
    
        /// <summary>
        /// The name must match the function import exactly as written, since ExecuteFunction looks
        /// it up by this string.
        /// </summary>
        public virtual int sp_upgraddiagrams()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_upgraddiagrams");
        }
    
        /// <summary>
        /// Runs the UpdateAutoSQLServerLanguage procedure at once with no arguments. Its changes
        /// are not reflected in SqlServerLanguages entities this context already tracks.
        /// </summary>
        public virtual int UpdateAutoSQLServerLanguage()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("UpdateAutoSQLServerLanguage");
        }
    
        /// <summary>
        /// run is sent as a bit. A null value becomes a NULL bit, which the procedure can treat
        /// differently from false.
        /// </summary>
        public virtual int UpdateZeroConfig(Nullable<bool> run)
        {
            var runParameter = run.HasValue ?
                new ObjectParameter("run", run) :
                new ObjectParameter("run", typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("UpdateZeroConfig", runParameter);
        }

        /// <summary>
        /// Runs at once and streams string rows from the procedure in a one-pass result.
        /// dataProtectionType is free text and is not checked here.
        /// </summary>
        public virtual ObjectResult<string> DataProtection(string dataProtectionType)
        {
            var dataProtectionTypeParameter = dataProtectionType != null ?
                new ObjectParameter("DataProtectionType", dataProtectionType) :
                new ObjectParameter("DataProtectionType", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("DataProtection", dataProtectionTypeParameter);
        }

        /// <summary>
        /// Follows the same four-argument contract as the other queue reports: deferred,
        /// composable, and tied to this context's lifetime.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "CreateQueueAgentStateReport")]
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
    
            // The literals join into one Entity SQL string, with the break falling between two
            // placeholders. The joined text must keep all four placeholders.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateQueueAgentStateReport_Result>("[ReportConfigContext2005].[CreateQueueAgentStateReport](@ReportConfigID, @firstday, " +
                    "@lastday, @range)", reportConfigIDParameter, firstdayParameter, lastdayParameter, rangeParameter);
        }

        /// <summary>
        /// Itemised-bill variant of the Velvodex reports. Its string dates are parsed by the
        /// database function when the query runs, not here.
        /// </summary>
        [DbFunction("ReportConfigContext2005", "CreateVelvodexItemisedBillReport")]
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
    
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<CreateVelvodexItemisedBillReport_Result>("[ReportConfigContext2005].[CreateVelvodexItemisedBillReport](@ReportConfigID, @firstda" +
                    "y, @lastday, @range)", reportConfigIDParameter, firstdayParameter, lastdayParameter, rangeParameter);
        }
    
        /// <summary>
        /// The name passed to ExecuteFunction is DataProtection1, so this reaches a different
        /// procedure from DataProtection even though both return strings. It takes a nullable task
        /// ID instead of a type string.
        /// </summary>
        public virtual ObjectResult<string> DataProtection1(Nullable<int> taskId)
        {
            var taskIdParameter = taskId.HasValue ?
                new ObjectParameter("TaskId", taskId) :
                new ObjectParameter("TaskId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("DataProtection1", taskIdParameter);
        }
    }
}

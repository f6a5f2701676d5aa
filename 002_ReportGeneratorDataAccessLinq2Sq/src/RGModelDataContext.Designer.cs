using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace ReportGenerator.DataAccess.Linq2Sql
{
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="ReportConfig")]
	public partial class RGModelDataContext : System.Data.Linq.DataContext
	{
		
		private static MappingSource mappingSource = new AttributeMappingSource();
		
    #region Extensibility Method Declarations
    partial void OnCreated();
    #endregion
		
		public RGModelDataContext() : 
				base(global::ReportGenerator.DataAccess.Linq2Sql.Properties.Settings.Default.ReportConfigConnectionString, mappingSource)
		{
			OnCreated();
		}
		
		public RGModelDataContext(string connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public RGModelDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public RGModelDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public RGModelDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}

		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.PostProcessing")]
		public int PostProcessing([global::System.Data.Linq.Mapping.ParameterAttribute(Name="TaskID", DbType="Int")] System.Nullable<int> taskID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> firstday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> lastday)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), taskID, firstday, lastday);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.PreProcessing")]
		public int PreProcessing([global::System.Data.Linq.Mapping.ParameterAttribute(Name="TaskID", DbType="Int")] System.Nullable<int> taskID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> firstday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> lastday)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), taskID, firstday, lastday);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.CreateQueueReport", IsComposable=true)]
		public IQueryable<CreateQueueReportResult> CreateQueueReport([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ReportConfigID", DbType="Int")] System.Nullable<int> reportConfigID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string firstday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string lastday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string range)
		{
			return this.CreateMethodCallQuery<CreateQueueReportResult>(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), reportConfigID, firstday, lastday, range);
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.CreateQueueAgentReport", IsComposable=true)]
		public IQueryable<CreateQueueAgentReportResult> CreateQueueAgentReport([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ReportConfigID", DbType="Int")] System.Nullable<int> reportConfigID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string firstday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string lastday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string range)
		{
			return this.CreateMethodCallQuery<CreateQueueAgentReportResult>(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), reportConfigID, firstday, lastday, range);
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.CreateVelvodexAgentInboundReport", IsComposable=true)]
		public IQueryable<CreateVelvodexAgentInboundReportResult> CreateVelvodexAgentInboundReport([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ReportConfigID", DbType="Int")] System.Nullable<int> reportConfigID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string firstday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string lastday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string range)
		{
			return this.CreateMethodCallQuery<CreateVelvodexAgentInboundReportResult>(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), reportConfigID, firstday, lastday, range);
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.CreateVelvodexAgentInOutboundReport", IsComposable=true)]
		public IQueryable<CreateVelvodexAgentInOutboundReportResult> CreateVelvodexAgentInOutboundReport([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ReportConfigID", DbType="Int")] System.Nullable<int> reportConfigID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string firstday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string lastday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string range)
		{
			return this.CreateMethodCallQuery<CreateVelvodexAgentInOutboundReportResult>(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), reportConfigID, firstday, lastday, range);
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.CreateVelvodexHotlineReport", IsComposable=true)]
		public IQueryable<CreateVelvodexHotlineReportResult> CreateVelvodexHotlineReport([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ReportConfigID", DbType="Int")] System.Nullable<int> reportConfigID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string firstday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string lastday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string range)
		{
			return this.CreateMethodCallQuery<CreateVelvodexHotlineReportResult>(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), reportConfigID, firstday, lastday, range);
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.CreateVelvodexAgentOutboundReport", IsComposable=true)]
		public IQueryable<CreateVelvodexAgentOutboundReportResult> CreateVelvodexAgentOutboundReport([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ReportConfigID", DbType="Int")] System.Nullable<int> reportConfigID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string firstday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string lastday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string range)
		{
			return this.CreateMethodCallQuery<CreateVelvodexAgentOutboundReportResult>(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), reportConfigID, firstday, lastday, range);
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.CreateVelvodexAgentInternalReport", IsComposable=true)]
		public IQueryable<CreateVelvodexAgentInternalReportResult> CreateVelvodexAgentInternalReport([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ReportConfigID", DbType="Int")] System.Nullable<int> reportConfigID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string firstday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string lastday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string range)
		{
			return this.CreateMethodCallQuery<CreateVelvodexAgentInternalReportResult>(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), reportConfigID, firstday, lastday, range);
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.CreateQueueAgentStateReport", IsComposable=true)]
		public IQueryable<CreateQueueAgentStateReportResult> CreateQueueAgentStateReport([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ReportConfigID", DbType="Int")] System.Nullable<int> reportConfigID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string firstday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string lastday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string range)
		{
			return this.CreateMethodCallQuery<CreateQueueAgentStateReportResult>(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), reportConfigID, firstday, lastday, range);
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.CreateVelvodexItemisedBillReport", IsComposable=true)]
		public IQueryable<CreateVelvodexItemisedBillReportResult> CreateVelvodexItemisedBillReport([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ReportConfigID", DbType="Int")] System.Nullable<int> reportConfigID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string firstday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string lastday, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string range)
		{
			return this.CreateMethodCallQuery<CreateVelvodexItemisedBillReportResult>(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), reportConfigID, firstday, lastday, range);
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.DataProtection")]
		public ISingleResult<DataProtectionResult> DataProtection([global::System.Data.Linq.Mapping.ParameterAttribute(Name="TaskId", DbType="Int")] System.Nullable<int> taskId)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), taskId);
			return ((ISingleResult<DataProtectionResult>)(result.ReturnValue));
		}
	}
}

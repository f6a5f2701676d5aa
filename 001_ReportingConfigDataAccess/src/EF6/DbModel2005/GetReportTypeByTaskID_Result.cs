using System;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    /// <summary>
    /// One row of the GetReportTypeByTaskID query result.
    /// </summary>
    public class GetReportTypeByTaskID_Result
    {
        public string Code { get; set; }
        /// <summary>
        /// Parent is nullable, so a row without a parent reads as null, not 0.
        /// </summary>
        public Nullable<int> Parent { get; set; }
        public int ReportType_ID { get; set; }
        public string SetId { get; set; }
        public string Type { get; set; }
    }
}

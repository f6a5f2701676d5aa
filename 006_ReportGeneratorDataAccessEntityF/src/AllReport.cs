/*
 * Flat row of report settings with no navigation properties: the filters, queue data, position and
 * language are plain strings that callers must interpret and split themselves.
 */
namespace ReportGenerator.DataAccess.EntityFramework
{
    public partial class AllReport
    {
        public int ReportConfigID { get; set; }
        public string ReportName { get; set; }
        /// <summary>
        /// Unlike the other settings, these two are non-nullable ints, so a missing value reads as
        /// 0 rather than null.
        /// </summary>
        public int ConnectedInXSec { get; set; }
        public int CanceledInXSec { get; set; }
        public string VelvodexGroup { get; set; }
        public string QueueID { get; set; }
        public string QueueName { get; set; }
        public string QueueNumber { get; set; }
        public string CallNumber { get; set; }
        public string CategoryFilter { get; set; }
        public string CallerFilter { get; set; }
        public string ProjectFilter { get; set; }
        public string Position { get; set; }
        public string Language { get; set; }
    }
}

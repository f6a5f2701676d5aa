/*
 * Flat record for one report configuration: its ID and name, two integer settings, and group,
 * queue, call number, filter, position and language values kept as plain strings.
 */
namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class AllReport
    {
        public int ReportConfigID { get; set; }

        public string ReportName { get; set; }

        public int ConnectedInXSec { get; set; }

        public int CanceledInXSec { get; set; }

        public string VelvodexGroup { get; set; }

        public string QueueID { get; set; }

        public string QueueName { get; set; }

        public string QueueNumber { get; set; }

        public string CallNumber { get; set; }

        /// <summary>
        /// Filters here are single strings, unlike the separate CategoryFilter and CallerFilter
        /// entities, and this class has no navigation properties.
        /// </summary>
        public string CategoryFilter { get; set; }

        public string CallerFilter { get; set; }

        public string ProjectFilter { get; set; }

        public string Position { get; set; }

        public string Language { get; set; }
    }
}

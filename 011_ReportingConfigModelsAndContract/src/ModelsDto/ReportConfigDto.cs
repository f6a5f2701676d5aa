/*
 * Report configuration carrying a name, a custom query, SLA and timing thresholds, type and
 * position links, and flags; it is passed to AddReportConfig and UpdateReportConfig.
 */
using System;

namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class ReportConfigDto
    {
        /// <summary>
        /// Key that GetReportConfigById and DeleteReport take as id.
        /// </summary>
        public int ReportConfig_ID { get; set; }

        public string ReportName { get; set; }

        public string CustomQuery { get; set; }        

        public int ConnectedInXSec { get; set; }

        public int CanceledInXSec { get; set; }

        public int SLAPercent { get; set; }

        public int SLASecond { get; set; }

        public bool AllowSLAExceed { get; set; }

        public bool ObfuscatedAgentNames { get; set; }

        public int ReportType_ID { get; set; }

        public int ReportPosition_ID { get; set; }

        /// <summary>
        /// Type and TypeWithLocalization are plain strings, separate from ReportType_ID.
        /// </summary>
        public string Type { get; set; }

        public string TypeWithLocalization { get; set; }

        public bool ZeroConfig { get; set; }

    }
}

using System.Collections.Generic;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class DataProtectionRetentionPeriod
    {
        public int DataProtectionRetentionPeriod_ID { get; set; }
        public string DatabaseName { get; set; }
        /// <summary>
        /// Nullable, unlike AnonymizationPeriod, so a database may have no retention period.
        /// </summary>
        public int? RetentionPeriod { get; set; }
        public int AnonymizationPeriod { get; set; }
        public virtual ICollection<ReportConfig> ReportConfigs { get; set; }
    }
}

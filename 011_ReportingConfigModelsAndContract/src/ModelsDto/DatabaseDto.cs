/*
 * Database name plus retention period, keyed by the ID that SetDatabaseRetentionPeriod takes.
 */
namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class DatabaseDto
    {
        public int DataProtectionRetentionPeriod_ID { get; set; }

        public string DatabaseName { get; set; }

        public int RetentionPeriod { get; set; }

        /// <summary>
        /// Only updates this object's property.
        /// </summary>
        public void SetRetentionPeriod(int retentionPeriod)
        {
            this.RetentionPeriod = retentionPeriod;
        }
    }
}

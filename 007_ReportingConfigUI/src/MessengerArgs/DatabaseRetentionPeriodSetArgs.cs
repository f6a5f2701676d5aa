/*
 * Pairs an integer Id with an integer retention period value.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class DatabaseRetentionPeriodSetArgs
    {
        public int Id { get; set; }
        public int RetentionPeriod { get; set; }
    }
}

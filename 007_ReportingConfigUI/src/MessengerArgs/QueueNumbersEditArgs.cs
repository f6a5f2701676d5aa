/*
 * Identifies one queue within a report by both integer ids.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class QueueNumbersEditArgs
    {
        public int ReportId { get; set; }
        public int QueueId { get; set; }
    }
}

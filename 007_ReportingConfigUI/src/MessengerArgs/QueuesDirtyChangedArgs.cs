/*
 * Carries a report id and its count of dirty queues.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class QueuesDirtyChangedArgs
    {
        public int ReportId { get; set; }
        public int NumOfDirtyQueues { get; set; }
    }
}

/*
 * Carries report and queue ids together with the count of dirty queue numbers.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class QueueNumbersDirtyChangedArgs
    {
        public int ReportId { get; set; }
        public int QueueId { get; set; }
        public int NumOfDirtyQueueNumbers { get; set; }
    }
}

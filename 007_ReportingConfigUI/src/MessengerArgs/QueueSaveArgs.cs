/*
 * Gives report and queue ids plus a selected flag that cannot be null.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class QueueSaveArgs
    {
        public int ReportId { get; set; }
        public int QueueId { get; set; }
        public bool Selected { get; set; }
    }
}

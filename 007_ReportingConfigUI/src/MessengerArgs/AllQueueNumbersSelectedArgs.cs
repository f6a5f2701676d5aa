/*
 * Plain data holder pairing a queue id with a selected flag.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class AllQueueNumbersSelectedArgs
    {
        public int QueueId { get; set; }
        public bool Selected { get; set; }
    }
}

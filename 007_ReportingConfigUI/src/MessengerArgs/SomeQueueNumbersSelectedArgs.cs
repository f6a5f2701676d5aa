/*
 * Carries only the id of one queue.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class SomeQueueNumbersSelectedArgs
    {
        public int QueueId { get; set; }
    }
}

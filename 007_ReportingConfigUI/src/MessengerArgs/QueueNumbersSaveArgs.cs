/*
 * Carries only a queue id, with no report id.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class QueueNumbersSaveArgs
    {
        public int QueueId { get; set; }
    }
}

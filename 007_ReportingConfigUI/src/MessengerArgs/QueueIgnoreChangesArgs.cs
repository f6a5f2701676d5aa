/*
 * Carries only the integer id of one queue.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class QueueIgnoreChangesArgs
    {
        public int Id { get; set; }
    }
}

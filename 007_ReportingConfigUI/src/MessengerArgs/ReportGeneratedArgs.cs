/*
 * Carries only a task id, not a report id.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ReportGeneratedArgs
    {
        public int TaskId { get; set; }
    }
}

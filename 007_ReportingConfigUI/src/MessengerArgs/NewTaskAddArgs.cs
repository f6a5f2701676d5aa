/*
 * Pairs a report id with the name of a task.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class NewTaskAddArgs
    {
        public int ReportId { get; set; }
        public string TaskName { get; set; }
    }
}

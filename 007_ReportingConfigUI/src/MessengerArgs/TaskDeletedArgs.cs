/*
 * Identifies a task by both its integer id and its name.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class TaskDeletedArgs
    {
        public int TaskId { get; set; }
        public string TaskName { get; set; }
    }
}

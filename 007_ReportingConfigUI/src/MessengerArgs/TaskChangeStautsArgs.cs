/*
 * Pairs a task id with a flag telling whether the task is active.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class TaskChangeStautsArgs
    {
        public int TaskId { get; set; }
        public bool IsActive { get; set; }
    }
}

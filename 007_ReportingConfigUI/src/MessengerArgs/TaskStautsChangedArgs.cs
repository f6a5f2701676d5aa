/*
 * Has the same two members as TaskChangeStautsArgs: a task id and an active flag.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class TaskStautsChangedArgs
    {
        public int TaskId { get; set; }
        public bool IsActive { get; set; }
    }
}

/*
 * Pairs a task id with its dirty flag.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class TaskIsDirtyChangedArgs
    {
        public int TaskId { get; set; }
        public bool IsDirty { get; set; }
    }
}

/*
 * Pairs a task name with a single Trigger object from the Wrappers namespace.
 */
using ReportingConfig.UI.Wrappers;

namespace ReportingConfig.UI.MessengerArgs
{
    public class TaskSchedulerEditArgs
    {
        public string TaskName { get; set; }
        public Trigger Trigger { get; set; }
    }
}

/*
 * Pairs a task name with one Trigger object from the Wrappers namespace.
 */
using ReportingConfig.UI.Wrappers;

namespace ReportingConfig.UI.MessengerArgs
{
    public class NewTriggerAddedArgs
    {
        public string TaskName { get; set; }
        public Trigger NewTrigger { get; set; }
    }
}

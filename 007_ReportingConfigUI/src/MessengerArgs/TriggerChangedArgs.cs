/*
 * Carries a task name together with an old trigger and a new trigger.
 */
using ReportingConfig.UI.Wrappers;

namespace ReportingConfig.UI.MessengerArgs
{
    public class TriggerChangedArgs
    {
        public string TaskName { get; set; }
        public Trigger OldTrigger { get; set; }
        public Trigger NewTrigger { get; set; }
    }
}

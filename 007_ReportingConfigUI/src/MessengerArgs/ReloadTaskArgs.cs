/*
 * Carries a task's id and name together with a Mode value named Modus.
 */
using ReportingConfig.UI.Enums;

namespace ReportingConfig.UI.MessengerArgs
{
    public class ReloadTaskArgs
    {
        public int TaskId { get; set; }
        public string TaskName { get; set; }
        public Mode Modus { get; set; }
    }
}

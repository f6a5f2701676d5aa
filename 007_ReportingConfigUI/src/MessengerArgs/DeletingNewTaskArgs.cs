/*
 * Carries only a task name; its shape matches DeleteNewTaskArgs exactly.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class DeletingNewTaskArgs
    {
        public string TaskName { get; set; }
    }
}

/*
 * Names a task by its name string only, without an id.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class DeleteNewTaskArgs
    {
        public string TaskName { get; set; }
    }
}

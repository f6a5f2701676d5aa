/*
 * Carries only the id of the task concerned.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class SelectedTaskChangingArgs
    {
        public int TaskId { get; set; }
    }
}

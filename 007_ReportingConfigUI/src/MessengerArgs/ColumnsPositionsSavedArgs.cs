/*
 * Carries only the id of the task whose column positions were saved.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ColumnsPositionsSavedArgs
    {
        public int TaskId { get; set; }
    }
}

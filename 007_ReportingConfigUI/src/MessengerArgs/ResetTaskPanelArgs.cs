/*
 * Has no members; its type is the entire content.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ResetTaskPanelArgs
    {
        
    }
}

/*
 * Has no members; its type is the whole payload.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class MainWindowShowArgs
    {
    }
}

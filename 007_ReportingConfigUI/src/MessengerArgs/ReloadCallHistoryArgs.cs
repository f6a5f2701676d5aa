/*
 * Has no members, so it carries nothing but its type.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ReloadCallHistoryArgs
    {
    }
}

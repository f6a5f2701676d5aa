/*
 * Has no members; nothing is carried but its type.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class NewReportConfigAddArgs
    {
    }
}

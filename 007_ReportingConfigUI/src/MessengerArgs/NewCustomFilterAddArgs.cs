/*
 * Has no members, so it carries no data beyond its type.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class NewCustomFilterAddArgs
    {
    }
}

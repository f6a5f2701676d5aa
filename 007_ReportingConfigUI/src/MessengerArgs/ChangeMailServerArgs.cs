/*
 * Declares no members; an instance carries no data beyond its type.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ChangeMailServerArgs
    {
    }
}

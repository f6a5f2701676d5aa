/*
 * Empty class; its type is the only information carried.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class RefreshDatabaseArgs
    {
    }
}

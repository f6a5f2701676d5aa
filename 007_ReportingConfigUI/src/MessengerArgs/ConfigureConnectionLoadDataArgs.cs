/*
 * Memberless class; instances hold no data apart from their type.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ConfigureConnectionLoadDataArgs
    {
    }
}

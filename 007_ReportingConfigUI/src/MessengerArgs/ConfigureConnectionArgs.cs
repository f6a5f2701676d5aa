/*
 * Memberless class, so its type alone distinguishes it from other payloads.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ConfigureConnectionArgs
    {
    }
}

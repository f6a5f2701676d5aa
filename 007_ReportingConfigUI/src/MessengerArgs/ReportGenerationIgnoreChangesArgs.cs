/*
 * Memberless class; only its type is available to receivers.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ReportGenerationIgnoreChangesArgs
    {
    }
}

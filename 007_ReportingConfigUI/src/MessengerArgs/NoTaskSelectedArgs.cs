/*
 * Memberless; its type is all a receiver can inspect.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class NoTaskSelectedArgs
    {
    }
}

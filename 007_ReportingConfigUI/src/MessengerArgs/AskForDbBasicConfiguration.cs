/*
 * Empty class with no members; only its type carries any meaning.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class AskForDbBasicConfiguration
    {
    }
}

/*
 * Empty class; any meaning comes from its type alone.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class NewCallerFilterAddArgs
    {
    }
}

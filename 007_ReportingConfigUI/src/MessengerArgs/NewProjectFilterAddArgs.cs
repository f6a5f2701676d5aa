/*
 * Empty class whose only information is its type.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class NewProjectFilterAddArgs
    {
    }
}

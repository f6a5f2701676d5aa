/*
 * Empty class with no members, so only its type carries meaning.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CloseWindowArgs
    {
    }
}

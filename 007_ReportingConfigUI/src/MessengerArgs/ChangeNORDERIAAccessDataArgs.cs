/*
 * Declares an empty message type; it carries no data, so only its type matters.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ChangeNORDERIAAccessDataArgs
    {
    }
}

/*
 * Empty class; receivers learn only its type.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class WrongLogInDataArgs
    {
    }
}

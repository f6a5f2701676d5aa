/*
 * Empty class; only its type carries information.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class DbConnectionChangedArgs
    {
    }
}

/*
 * Empty class; only its type carries any meaning.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ShowDbConnectionViewArgs
    {
       
    }
}

/*
 * Empty class; its type is the only thing it conveys.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class UILanguageChangedArgs
    {
    }
}

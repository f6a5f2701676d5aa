/*
 * Empty class without members; only its type distinguishes it.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class HideDbConnectionViewArgs
    {
    }
}

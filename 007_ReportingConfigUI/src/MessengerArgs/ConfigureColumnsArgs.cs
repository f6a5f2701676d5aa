/*
 * Has no members; receivers can tell it apart only by its type.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ConfigureColumnsArgs
    {
    }
}

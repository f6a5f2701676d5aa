/*
 * ZeroConfig is a public field, not a property, and defaults to false.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class InstallDbArgs
    {
        public bool ZeroConfig = false;        
    }
}

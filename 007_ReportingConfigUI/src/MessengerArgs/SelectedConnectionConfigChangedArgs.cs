/*
 * Carries only the integer id of one connection configuration.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class SelectedConnectionConfigChangedArgs
    {
        public int Id { get; set; }
    }
}

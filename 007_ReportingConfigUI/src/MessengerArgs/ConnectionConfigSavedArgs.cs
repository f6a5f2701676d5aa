/*
 * Holds one integer ID as its only data, with no behaviour.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ConnectionConfigSavedArgs
    {
        public int ID { get; set; }
    }
}

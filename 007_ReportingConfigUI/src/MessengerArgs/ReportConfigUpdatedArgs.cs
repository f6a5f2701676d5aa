/*
 * Carries only the id of the updated report configuration.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ReportConfigUpdatedArgs
    {
        public int Id { get; set; }
    }
}

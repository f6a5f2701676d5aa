/*
 * Carries a single integer id of a report configuration.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ReportConfigSaveArgs
    {
        public int Id { get; set; }
    }
}

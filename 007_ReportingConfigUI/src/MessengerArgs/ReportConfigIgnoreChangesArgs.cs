/*
 * Carries only the integer id of a single report configuration.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ReportConfigIgnoreChangesArgs
    {
        public int Id { get; set; }
    }
}

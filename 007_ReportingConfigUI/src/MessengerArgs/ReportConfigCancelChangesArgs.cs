/*
 * Carries only the integer id of one report configuration.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ReportConfigCancelChangesArgs
    {
        public int Id { get; set; }
    }
}

/*
 * Carries only the integer id of one report configuration.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class NewReportConfigAddedArgs
    {
        public int Id { get; set; }
    }
}

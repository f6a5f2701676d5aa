/*
 * Carries a single report configuration id and nothing else.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ReportConfigEditArgs
    {
        public int Id { get; set; }
    }
}

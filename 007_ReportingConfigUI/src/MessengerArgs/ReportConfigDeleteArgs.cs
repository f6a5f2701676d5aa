/*
 * Identifies a report configuration by id and carries its name.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ReportConfigDeleteArgs
    {
        public int Id { get; set; }
        public string ReportName { get; set; }
    }
}

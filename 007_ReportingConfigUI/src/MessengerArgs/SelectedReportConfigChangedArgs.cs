/*
 * Identifies a report configuration by id and carries its name.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class SelectedReportConfigChangedArgs
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}

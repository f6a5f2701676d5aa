/*
 * Identifies a field inside a report's custom filter and says whether that field is now selected.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CustomFilterFieldSelectedChangedArgs
    {
        public int ReportId { get; set; }
        public int CustomFilterId { get; set; }
        public int Id { get; set; }
        public bool Selected { get; set; }
    }
}

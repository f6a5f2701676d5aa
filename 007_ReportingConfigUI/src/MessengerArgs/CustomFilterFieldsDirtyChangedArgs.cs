/*
 * Holds a report id, a custom filter id and a count of dirty fields.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CustomFilterFieldsDirtyChangedArgs
    {
        public int ReportId { get; set; }
        public int CustomFilterId { get; set; }
        public int NumOfDirtyCustomFilterFields { get; set; }
    }
}

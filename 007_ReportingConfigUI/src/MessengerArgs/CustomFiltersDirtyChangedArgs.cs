/*
 * Pairs a report id with a count of dirty custom filters.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CustomFiltersDirtyChangedArgs
    {
        public int ReportId { get; set; }
        public int NumOfDirtyCustomFilters { get; set; }
    }
}

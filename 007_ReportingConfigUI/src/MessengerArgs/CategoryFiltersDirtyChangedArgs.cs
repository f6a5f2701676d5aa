/*
 * Pairs a report id with a count of dirty category filters.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CategoryFiltersDirtyChangedArgs
    {
        public int ReportId { get; set; }
        public int NumOfDirtyCategoryFilters { get; set; }
    }
}

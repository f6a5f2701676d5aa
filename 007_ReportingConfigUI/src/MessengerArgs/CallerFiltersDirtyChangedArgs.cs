/*
 * Pairs a report id with a count of dirty caller filters.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CallerFiltersDirtyChangedArgs
    {
        public int ReportId { get; set; }
        public int NumOfDirtyCallerFilters { get; set; }
    }
}

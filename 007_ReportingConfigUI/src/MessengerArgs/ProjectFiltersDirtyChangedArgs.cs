/*
 * Carries a report id and its count of dirty project filters.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ProjectFiltersDirtyChangedArgs
    {
        public int ReportId { get; set; }
        public int NumOfDirtyProjectFilters { get; set; }
    }
}

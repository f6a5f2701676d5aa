/*
 * Carries a report id and the number of dirty columns it has.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ColumnsDirtyChangedArgs
    {
        public int ReportId { get; set; }
        public int NumOfDirtyColumns { get; set; }
    }
}

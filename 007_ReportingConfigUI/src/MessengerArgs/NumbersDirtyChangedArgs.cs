/*
 * Carries a report id and its count of dirty numbers.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class NumbersDirtyChangedArgs
    {
        public int ReportId { get; set; }
        public int NumOfDirtyNumbers { get; set; }
    }
}

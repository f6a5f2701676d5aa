/*
 * Pairs a report id with a count of dirty databases.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class DatabasesDirtyChangedArgs
    {
        public int ReportId { get; set; }
        public int NumOfDirtyDatabases { get; set; }
    }
}

/*
 * Carries a report id and its count of dirty employees.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class EmployeesDirtyChangedArgs
    {
        public int ReportId { get; set; }
        public int NumOfDirtyEmployees { get; set; }
    }
}

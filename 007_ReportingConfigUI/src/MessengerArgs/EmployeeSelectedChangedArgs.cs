/*
 * Carries only the integer id of one employee.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class EmployeeSelectedChangedArgs
    {
        public int Id { get; set; }
    }
}

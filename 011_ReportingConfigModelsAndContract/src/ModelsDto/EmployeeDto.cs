/*
 * Employee entry with a name, a number and a Selected flag initialised to false.
 */
namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class EmployeeDto
    {
        /// <summary>
        /// Key passed to AssignEmployee and DeassignEmployee as dataProtectionEmployees_ID.
        /// </summary>
        public int DataProtectionEmployees_ID { get; set; }

        public string EmployeeName { get; set; }

        public string EmployeeNumber { get; set; }

        public bool Selected { get; set; }

        public EmployeeDto()
        {
            this.Selected = false;
        }

        public void SetSelected(bool selected)
        {
            this.Selected = selected;
        }
    }
}

using System.Collections.Generic;

namespace ReportGenerator.DataAccess.EntityFramework
{
    public class DataProtectionEmployee
    {
        public int DataProtectionEmployees_ID { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeNumber { get; set; }
        /// <summary>
        /// Virtual lets Entity Framework lazy-load the linked report configurations on access.
        /// </summary>
        public virtual ICollection<ReportConfig> ReportConfigs { get; set; }

    }
}

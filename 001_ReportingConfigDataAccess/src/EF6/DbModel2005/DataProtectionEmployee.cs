using System.Collections.Generic;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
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

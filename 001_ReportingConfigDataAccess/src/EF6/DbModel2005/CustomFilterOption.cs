using System.Collections.Generic;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class CustomFilterOption
    {
        /// <summary>
        /// Foreign key values behind the two navigation properties below; keep both in step.
        /// </summary>
        public int CustomFilter_ID { get; set; }
        public int CustomFilterField_ID { get; set; }
        public virtual CustomFilter CustomFilter { get; set; }
        public virtual CustomFilterField CustomFilterField { get; set; }

        public virtual ICollection<ReportConfig> ReportConfigs { get; set; }

    }
}

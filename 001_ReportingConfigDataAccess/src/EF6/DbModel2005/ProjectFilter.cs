using System.Collections.Generic;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class ProjectFilter
    {
        public int ProjectFilter_ID { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Virtual so Entity Framework can lazy-load the report configs tied to this filter.
        /// </summary>
        public virtual ICollection<ReportConfig> ReportConfigs { get; set; }
    }
}

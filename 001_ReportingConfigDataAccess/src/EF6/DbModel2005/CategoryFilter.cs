/*
 * Entity for a named category filter that many ReportConfigs can share; the constructor starts
 * that collection empty rather than null.
 */
using System.Collections.Generic;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class CategoryFilter
    {
        public CategoryFilter()
        {
            ReportConfigs = new HashSet<ReportConfig>();
        }

        public int CategoryFilter_ID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<ReportConfig> ReportConfigs { get; set; }
    }
}

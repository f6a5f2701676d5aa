/*
 * One category name linked to the ReportConfigs that use it; this side holds no key to
 * ReportConfig.
 */
namespace ReportGenerator.DataAccess.EntityFramework
{
    using System.Collections.Generic;
    
    public partial class CategoryFilter
    {
        public CategoryFilter()
        {
            // Non-null empty set for new instances, ready for adding configs.
            this.ReportConfigs = new HashSet<ReportConfig>();
        }
    
        public int CategoryFilter_ID { get; set; }
        public string Name { get; set; }
    
        public virtual ICollection<ReportConfig> ReportConfigs { get; set; }
    }
}

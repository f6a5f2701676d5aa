/*
 * One caller number linked to the ReportConfigs that use it; this side holds no key to
 * ReportConfig.
 */
namespace ReportGenerator.DataAccess.EntityFramework
{
    using System.Collections.Generic;
    
    public partial class CallerFilter
    {
        public CallerFilter()
        {
            // Non-null empty set for new instances, ready for adding configs.
            this.ReportConfigs = new HashSet<ReportConfig>();
        }
    
        public int CallerFilter_ID { get; set; }
        public string Number { get; set; }
    
        public virtual ICollection<ReportConfig> ReportConfigs { get; set; }
    }
}

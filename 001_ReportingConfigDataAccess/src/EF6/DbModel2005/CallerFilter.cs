/*
 * Entity for a caller number filter that many ReportConfigs can share; the constructor starts that
 * collection empty rather than null.
 */
using System.Collections.Generic;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class CallerFilter
    {
        public CallerFilter()
        {
            ReportConfigs = new HashSet<ReportConfig>();
        }

        public int CallerFilter_ID { get; set; }
        public string Number { get; set; }
        public virtual ICollection<ReportConfig> ReportConfigs { get; set; }
    }
}

using System.Collections.Generic;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class QNumber
    {
        /// <summary>
        /// Queue_ID and CallNumber_ID together link one queue to one call number.
        /// </summary>
        public int Queue_ID { get; set; }
        public int CallNumber_ID { get; set; }

        public virtual CallNumber CallNumber { get; set; }
        public virtual Queue Queue { get; set; }
        public virtual ICollection<ReportConfig> ReportConfigs { get; set; }
    }
}

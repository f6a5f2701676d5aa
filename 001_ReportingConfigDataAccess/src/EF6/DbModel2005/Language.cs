using System.Collections.Generic;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class Language
    {
        public int Language_ID { get; set; }
        public string ISOCode { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Virtual so Entity Framework can lazy-load related rows on first access, which needs the
        /// context still open.
        /// </summary>
        public virtual ICollection<ColumnName> ColumnNames { get; set; }
        public virtual ICollection<Task> Tasks { get; set; }
        public virtual ICollection<ReportConfig> ReportConfigs { get; set; }
    }
}

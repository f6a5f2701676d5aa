using System.Collections.Generic;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class MailServerCategory
    {
        public int MailServerCat_ID { get; set; }
        public string CategoryName { get; set; }
        /// <summary>
        /// Virtual so Entity Framework can lazy-load this category's key-value rows.
        /// </summary>
        public virtual ICollection<MailServerKeyValue> MailServerKeyValues { get; set; }
    }
}

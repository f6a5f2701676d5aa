using System;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class MailServerKeyValue
    {
        public int MailServerKeyValue_ID { get; set; }
        public string MailServerKey { get; set; }
        public string MailServerValue { get; set; }
        /// <summary>
        /// Category is nullable, so code reading it must handle rows with no category.
        /// </summary>
        public Nullable<int> Category { get; set; }

        public virtual MailServerCategory MailServerCategory { get; set; }
    }
}

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    using System;
    using System.Collections.Generic;
    
    public partial class SCallNumber
    {
        public SCallNumber()
        {
            this.ReportConfigs = new HashSet<ReportConfig>();
        }
        public int CallNumber_ID { get; set; }
        public string Number { get; set; }
        /// <summary>
        /// Both bounds are nullable. Code reading them must decide what a missing start or end
        /// means.
        /// </summary>
        public Nullable<System.DateTime> ActiveFrom { get; set; }
        public Nullable<System.DateTime> ActiveTo { get; set; }
    
        /// <summary>
        /// Many-to-many with ReportConfig. One number can belong to several report configs.
        /// </summary>
        public virtual ICollection<ReportConfig> ReportConfigs { get; set; }
    }
}

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    using System;
    
    public partial class SchemaVersion
    {
        public int Schema_ID { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// StartDate and LastAccess are nullable, so a row may hold no dates at all.
        /// </summary>
        public Nullable<System.DateTime> StartDate { get; set; }
        public Nullable<System.DateTime> LastAccess { get; set; }
    }
}

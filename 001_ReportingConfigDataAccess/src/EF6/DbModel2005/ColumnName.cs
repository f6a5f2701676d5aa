namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    using System.Collections.Generic;
    
    public partial class ColumnName
    {
        public ColumnName()
        {
            this.Aliases = new HashSet<Alias>();
        }
    
        /// <summary>
        /// One ColumnName row holds a column's display name for one report type and one language.
        /// </summary>
        public int ColumnName_ID { get; set; }
        public int Column_ID { get; set; }
        public int ReportType_ID { get; set; }
        public int Language_ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    
        public virtual ICollection<Alias> Aliases { get; set; }
        public virtual Column Column { get; set; }
        public virtual Language Language { get; set; }
        public virtual ReportType ReportType { get; set; }
    }
}

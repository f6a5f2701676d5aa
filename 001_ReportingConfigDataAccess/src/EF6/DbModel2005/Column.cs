namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    using System.Collections.Generic;
    
    public partial class Column
    {
        public Column()
        {
            // All three collections start empty so a new column can be enumerated before anything
            // is loaded.
            this.ColumnNames = new HashSet<ColumnName>();
            this.ColumnPositions = new HashSet<ColumnPosition>();
            this.Tasks = new HashSet<Task>();
        }
    
        public int Column_ID { get; set; }
        public string ColumnCode { get; set; }
    
        public virtual ICollection<ColumnName> ColumnNames { get; set; }
        public virtual ICollection<ColumnPosition> ColumnPositions { get; set; }
        public virtual ICollection<Task> Tasks { get; set; }
    }
}

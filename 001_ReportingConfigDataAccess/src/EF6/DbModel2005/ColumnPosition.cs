namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    using System.Collections.Generic;
    
    public partial class ColumnPosition
    {
        /// <summary>
        /// CustomPositions starts empty so a new position can be enumerated before any custom
        /// position exists.
        /// </summary>
        public ColumnPosition()
        {
            this.CustomPositions = new HashSet<CustomPosition>();
        }
    
        public int ColumnPosition_ID { get; set; }
        public int Column_ID { get; set; }
        public int ReportType_ID { get; set; }
        /// <summary>
        /// Position is a non-nullable int, the default place of a column within one report type.
        /// </summary>
        public int Position { get; set; }
    
        public virtual Column Column { get; set; }
        public virtual ReportType ReportType { get; set; }
        public virtual ICollection<CustomPosition> CustomPositions { get; set; }
    }
}

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class CustomPosition
    {
        /// <summary>
        /// Foreign keys for the ColumnPosition and Task navigation properties declared below.
        /// </summary>
        public int ColumnPosition_ID { get; set; }
        public int Task_ID { get; set; }
        public int Position { get; set; }
        public virtual ColumnPosition ColumnPosition { get; set; }
        public virtual Task Task { get; set; }
    }
}

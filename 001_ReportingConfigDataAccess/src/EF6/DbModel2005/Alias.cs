/*
 * Entity pairing one ColumnName with one Task by their IDs, with the Name given to that pairing.
 */
namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class Alias
    {
        public int ColumnName_ID { get; set; }
        public int Task_ID { get; set; }
        public string Name { get; set; }
        public virtual ColumnName ColumnName { get; set; }
        public virtual Task Task { get; set; }
    }
}

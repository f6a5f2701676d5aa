/*
 * Gives a ColumnName a Name for one Task; the two int IDs back the ColumnName and Task navigation
 * properties.
 */
namespace ReportGenerator.DataAccess.EntityFramework
{
    public partial class Alias
    {
        public int ColumnName_ID { get; set; }
        public int Task_ID { get; set; }
        public string Name { get; set; }
    
        /// <summary>
        /// The navigations are virtual so Entity Framework can override them with lazy-loading
        /// proxies when that is enabled.
        /// </summary>
        public virtual ColumnName ColumnName { get; set; }
        public virtual Task Task { get; set; }
    }
}

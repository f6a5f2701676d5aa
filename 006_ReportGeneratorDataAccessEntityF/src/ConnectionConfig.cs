/*
 * Maps an ID to a table, linked server and database name, all plain strings with nothing here
 * checking them.
 */
namespace ReportGenerator.DataAccess.EntityFramework
{
    public partial class ConnectionConfig
    {
        public int ID { get; set; }
        public string TableName { get; set; }
        public string LinkServerName { get; set; }
        public string DatabaseName { get; set; }
    }
}

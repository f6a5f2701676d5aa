namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public partial class ConnectionConfig
    {
        public int ID { get; set; }
        /// <summary>
        /// Each row pairs a table name with the linked server and database holding it.
        /// </summary>
        public string TableName { get; set; }
        public string LinkServerName { get; set; }
        public string DatabaseName { get; set; }
    }
}

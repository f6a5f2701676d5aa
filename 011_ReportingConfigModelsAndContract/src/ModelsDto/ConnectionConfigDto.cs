/*
 * Data holder passed to UpdateConnectionConfig and returned by GetAllConnectionConfigs; it has
 * only settable properties and no logic.
 */
namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class ConnectionConfigDto
    {
        public int ID { get; set; }

        public string TableName { get; set; }

        public string LinkServerName { get; set; }

        public string DatabaseName { get; set; }
    }
}

using Gurock.SmartInspect;
using ReportingConfig.Business.Repositories;

namespace ReportingConfig.Business.Managers
{
    /// <summary>
    /// Tests the report database connection: the given connection string, or with null the one the
    /// repository holds.
    /// </summary>
    public static class DbConnectionManager
    {
        public static bool TestDbConnection(string connectionString)
        {
            var repository = new ReportConfigRepository();
            var connString = connectionString ?? repository.GetConnectionString();
            var result = repository.TestConnection(connString);
            SiAuto.Main.LogBool("ReportConfig::DbConnectionManager:TestDbConnection", result);
            return result;
        }
    }
}

using System;
using System.Data.Entity.Core;
using System.Data.SqlClient;
using System.Linq;
using ReportGenerator.DataAccess.EntityFramework;
using Xunit;

namespace ReportGenerator.DataAccess.Tests
{
    public class DataServiceTests
    {
        // The form Configurator.GetConnectionStrings builds, pointed at a closed port on this machine.
        private const string ConnectionString =
            "metadata=res://*/RepGenModel.csdl|res://*/RepGenModel.ssdl|res://*/RepGenModel.msl;provider=System.Data.SqlClient;" +
            "provider connection string=\"data source=127.0.0.1,1;initial catalog=ReportConfig;user id=x;password=y;Connection Timeout=1;MultipleActiveResultSets=True;App=ReportGenerator&quot;\"";

        [Fact]
        public void ModelLoadsAndDataServiceQueriesTranslateToSql()
        {
            using (var ctx = new ReportConfigContext(ConnectionString))
            {
                // GetTask
                var task = ctx.Tasks.Where(t => t.Task_ID == 1).ToString();
                Assert.Contains("FROM [dbo].[Task] AS [Extent1]", task);
                Assert.Contains("WHERE 1 = [Extent1].[Task_ID]", task);

                // GetAllColumns: the column names of a report type and language
                int reportTypeId = 3, languageId = 1;
                var names = ctx.ColumnNames.Where(col => col.ReportType_ID == reportTypeId && col.Language_ID == languageId).ToString();
                Assert.Contains("FROM [dbo].[ColumnName]", names);
                Assert.Contains("([Extent1].[ReportType_ID] = @p__linq__0) AND ([Extent1].[Language_ID] = @p__linq__1)", names);

                // GetAllIncludedColumns: a task's columns (many-to-many Task - Column)
                var columns = ctx.Tasks.Where(t => t.Task_ID == 1).SelectMany(t => t.Columns).Select(c => c.Column_ID).ToString();
                Assert.Contains("[dbo].[TaskColumn]", columns);

                // GetMailServerKeysValues: the key/value pairs of a category, through the navigation
                var mail = ctx.MailServerKeyValues.Where(m => m.MailServerCategory.CategoryName.Equals("Mail")).ToString();
                Assert.Contains("INNER JOIN [dbo].[MailServerCategory] AS [Extent2] ON [Extent1].[Category] = [Extent2].[MailServerCat_ID]", mail);
            }
        }

        [Fact]
        public void WithoutServerDataServiceReachesTheConnectionAndFails()
        {
            DataService.ConnectionString = ConnectionString;

            var ex = Assert.Throws<EntityException>(() => new DataService().GetTask(1, 1));
            Assert.IsType<SqlException>(ex.InnerException);

            // The function import is found and the failure is logged and rethrown.
            Assert.Throws<EntityException>(() => DataService.UpdateZeroConfig(1));

            Assert.False(DataService.CheckDBConnection(1));
        }
    }
}

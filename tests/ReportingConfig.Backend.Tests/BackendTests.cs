using System;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using AutoMapper;
using Gurock.SmartInspect;
using ReportGenerator.Security;
using ReportingConfig.Business.Repositories;
using ReportingConfig.Calendar;
using ReportingConfig.DataAccess;
using ReportingConfig.DataAccess.EF6.DbModel2005;
using ReportingConfig.ModelsAndContracts.Exceptions;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Security;
using Xunit;

namespace ReportingConfig.Backend.Tests
{
    public class BackendTests
    {
        // The configurator's connection strings (DbConnectionViewModel.OnConnect), pointed at a port
        // on this machine where no SQL Server listens.
        private const string Metadata =
            "metadata=res://*/DbModel2005.ReportConfigModel2005.csdl|res://*/DbModel2005.ReportConfigModel2005.ssdl|res://*/DbModel2005.ReportConfigModel2005.msl;provider=System.Data.SqlClient;";
        private const string MasterConnectionString = Metadata +
            "provider connection string=\"data source=127.0.0.1,1;user id=sa;password='x';Connection Timeout=1;MultipleActiveResultSets=True;App=ReportingConfig\"";
        private const string ConfigConnectionString = Metadata +
            "provider connection string=\"data source=127.0.0.1,1;initial catalog=ReportConfig;user id=sa;password='x';Connection Timeout=1;MultipleActiveResultSets=True;App=ReportingConfig\"";

        [Fact]
        public void MailPasswordStoredByConfiguratorIsReadByReportGenerator()
        {
            const string password = "smtp-pässword";

            var stored = Cryptography.EncryptDES(password);

            Assert.NotEqual(password, stored);
            Assert.Equal(password, Cryptography.DecryptDES(stored));
            Assert.Equal(password, stored.DecryptDES());
        }

        [Fact]
        public void ModelLoadsAndDataAccessQueriesTranslateToSql()
        {
            using (var context = new ReportConfigContext2005(ConfigConnectionString))
            {
                // GetAllReportConfigs
                var reports = context.ReportConfigs.Where(r => !r.Deleted).Include(r => r.ReportType).ToString();
                Assert.Contains("FROM  [dbo].[ReportConfig] AS [Extent1]", reports);
                Assert.Contains("INNER JOIN [dbo].[ReportType] AS [Extent2] ON [Extent1].[ReportType_ID] = [Extent2].[ReportType_ID]", reports);

                // GetAllVelvodexGroups(reportID): the report's groups through the link table
                int reportID = 7;
                var groups = context.VelvodexGroups.Where(sg => sg.ReportConfigs.Select(r => r.ReportConfig_ID).Contains(reportID)).Select(sg => sg.VelvodexGroup_ID).ToString();
                Assert.Contains("[dbo].[ReportConfigVelvodexGroup]", groups);
            }
        }

        [Fact]
        public void DataAccessMapsEntitiesToWhatTheConfiguratorShows()
        {
            // The maps are declared by the DataAcces constructor.
            new DataAcces();

            var type = new ReportType { ReportType_ID = 2, Type = "Queue report", Code = "QR" };
            var report = Mapper.Map<ReportConfig, ReportConfigDto>(new ReportConfig { ReportConfig_ID = 5, ReportName = "Sales", ReportType = type });
            Assert.Equal("Queue report", report.Type);
            Assert.Equal("Queue report", report.TypeWithLocalization);
            Assert.Equal("Queue report", Mapper.Map<ReportType, ReportTypeDto>(type).Name);

            // The report generator stores the days of a call as text.
            var call = Mapper.Map<CallHistory, HistorcialCallDto>(new CallHistory { FirstDay = "2026-12-07T00:00:00", LastDay = "2026-12-13T23:59:59" });
            Assert.Equal(new DateTime(2026, 12, 7), call.FirstDay);
            Assert.Equal(new DateTime(2026, 12, 13, 23, 59, 59), call.LastDay);
        }

        [Fact]
        public void WithoutServerDataAccessReachesTheConnectionAndReportsTheFailure()
        {
            var log = Path.GetTempFileName();
            var sic = Path.GetTempFileName();
            File.WriteAllText(sic, "Enabled = True\nConnections = file(filename=\"" + log + "\")\n");
            SiAuto.Si.LoadConfiguration(sic);
            try
            {
                // CreateLogin returns -2 when the batch throws, and logs the exception.
                Assert.Equal(-2, new ReportConfigRepository().CreateLogin(MasterConnectionString));
                Assert.Contains("System.Data.SqlClient.SqlException", File.ReadAllText(log));

                // The stored procedures run through the model's function imports up to the connection.
                var repository = new ReportConfigRepository();
                repository.SetConnectionString(ConfigConnectionString);
                Assert.IsType<SqlException>(Assert.Throws<EntityException>(() => repository.LoadDataFromVelvodexDatabase()).InnerException);
                Assert.IsType<SqlException>(Assert.Throws<EntityException>(() => repository.UpdateViews("IpPbx")).InnerException);
            }
            finally
            {
                SiAuto.Si.Enabled = false;
                File.Delete(sic);
                File.Delete(log);
            }
        }

        [Fact]
        public void RepositoryRejectsAReportWithoutNameBeforeTheDataLayer()
        {
            Assert.Throws<ReportNameIsEmptyException>(() => new ReportConfigRepository().AddReportConfig(new ReportConfigDto { ReportName = "" }));
        }

        [Theory]
        [InlineData(CalendarItemCode.Yesterday, "2026-12-15", "2026-12-15")]
        [InlineData(CalendarItemCode.LastWeek, "2026-12-07", "2026-12-13")]
        [InlineData(CalendarItemCode.LastWorkingWeek, "2026-12-07", "2026-12-11")]
        [InlineData(CalendarItemCode.LastMonth, "2026-11-01", "2026-11-30")]
        [InlineData(CalendarItemCode.LastYear, "2025-01-01", "2025-12-31")]
        public void CalendarGivesTheFirstAndLastDayOfTheConfiguratorsRanges(CalendarItemCode code, string firstDay, string lastDay)
        {
            // ReportGenerationViewModel sends GetFirstDay and CalculateLastDay of the task's range code.
            CalendarParser.LoadCalendar(new DateTime(2026, 12, 16, 9, 30, 0));

            Assert.Equal(DateTime.Parse(firstDay), CalendarParser.GetFirstDay(code));
            Assert.Equal(DateTime.Parse(lastDay).AddDays(1).AddTicks(-1), CalendarParser.CalculateLastDay(code));
        }
    }
}

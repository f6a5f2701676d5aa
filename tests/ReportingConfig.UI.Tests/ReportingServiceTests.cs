using System;
using System.Configuration;
using ReportingConfig.ModelsAndContracts.Exceptions;
using ReportingConfig.UI.Communication;
using ReportingConfig.UI.Configuration;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReportingConfig.UI.Tests
{
    /// <summary>
    /// The requests the configurator sends to ReportingServices, against a fake endpoint on this machine.
    /// </summary>
    public class ReportingServiceTests : IDisposable
    {
        private readonly FakeReportingServices server =
            new FakeReportingServices(int.Parse(ConfigurationManager.AppSettings["Port"]));

        public ReportingServiceTests()
        {
            ExecutionModusSpecifier.ServerName = "127.0.0.1";
        }

        public void Dispose()
        {
            server.Dispose();
        }

        [Theory]
        [InlineData("Standard report", "standard-normal")]
        [InlineData("Custom report", "custom-normal")]
        [InlineData("Delete Employee-Data", "dataprotection-employee")]
        [InlineData("Delete Customer-Data", "dataprotection-customer")]
        [InlineData("Retention Period", "retention-period")]
        public void GenerateReport_RequestsTheKindOfTheReportType(string reportType, string kind)
        {
            var reply = ReportingService.GenerateReport(7, reportType);

            Assert.Equal("OK", reply);
            Assert.Equal("/?Action=GenerateReport&Type=6&" + kind + "=&TaskId=7&UserName=" + Environment.UserName + "&Timeout=3600",
                Assert.Single(server.Requests));
        }

        [Theory]
        [InlineData("Custom report", "custom-normal")]
        [InlineData("Delete Customer-Data", "standard-normal")]
        public void GenerateReport_ForADateRange_SendsTheDaysInSortableForm(string reportType, string kind)
        {
            ReportingService.GenerateReport(7, reportType, new DateTime(2020, 1, 1), new DateTime(2020, 1, 31, 23, 59, 59));

            Assert.Equal("/?Action=GenerateReport&Type=6&" + kind + "=&TaskId=7&UserName=" + Environment.UserName +
                         "&FirstDay=2020-01-01T00:00:00&LastDay=2020-01-31T23:59:59&Timeout=3600",
                Assert.Single(server.Requests));
        }

        [Fact]
        public void LiveReportAndTaskDeletion_SendTheTaskNameWhole()
        {
            ReportingService.GenerateLiveReport(7, "Sales & Support #1");
            ReportingService.DeleteNorderiaTask("Sales & Support #1");

            Assert.Equal(new[] { "/?Action=GenerateReport&Type=6&standard-live=&TaskId=7&ReportName=Sales%20%26%20Support%20%231&UserName=" + Environment.UserName + "&Timeout=3600",
                                 "/?Action=GenerateReport&Type=6&norderia=&norderia-action=Delete&TaskName=Sales%20%26%20Support%20%231&Timeout=3600" },
                server.Requests);
        }

        [Theory]
        [InlineData("UNKNOWN_ERROR", typeof(UnknownException))]
        [InlineData("Wrong parameters", typeof(ReportGeneratorMissingException))]
        public void GenerateReport_ReplyOtherThanOk_Throws(string reply, Type exceptionType)
        {
            server.Reply = reply;

            Assert.Throws(exceptionType, () => ReportingService.GenerateReport(7, "Standard report"));
        }

        [Fact]
        public void GenerateReport_NoServerListening_ReportsTheGeneratorMissing()
        {
            server.Dispose();

            Assert.Throws<ReportGeneratorMissingException>(() => ReportingService.GenerateReport(7, "Standard report"));
        }
    }
}

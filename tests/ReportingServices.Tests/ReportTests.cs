using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ReportingServices.Service;
using Xunit;

namespace ReportingServices.Tests
{
    public class ReportTests
    {
        [Fact]
        public void PlaceholdersExpandIntoEveryValueCombinationWithTheReportsOwnParameters()
        {
            TestRegistry.ClearReports();
            TestRegistry.WriteReport("Expand", new object[] { "Name", "Daily", "Enabled", 1, "RunNow", 1 },
                new[] { "<%Queue%>: day <%Day%>", "SELECT '<%ReportName%>', '<%Queue%>', <%Day%>", "Query",
                        "Same SQL", "SELECT '<%ReportName%>', '<%Queue%>', <%Day%>", "Query" },
                new object[] { "Queue", "Sales|Support", "Day", "1|2" });

            var report = new Report("Expand", null);

            Assert.Equal(new[] { "SELECT 'Daily', 'Sales', 1", "SELECT 'Daily', 'Sales', 2", "SELECT 'Daily', 'Support', 1", "SELECT 'Daily', 'Support', 2" },
                report.Queries.Select(q => q.SQL).OrderBy(s => s));
            Assert.Equal(new[] { "Sales day 1", "Sales day 2", "Support day 1", "Support day 2" }, report.Queries.Select(q => q.Description).OrderBy(s => s));
            Assert.All(report.Queries, q => Assert.Equal("Query1", q.OriginalName));

            // A request's value replaces the registry's values of that parameter.
            var request = new Report(new ReportEventArgs { Name = "Expand", SQLParameters = new Dictionary<string, string> { { "Queue", "Stock" } } });

            Assert.Equal(new[] { "SELECT 'Daily', 'Stock', 1", "SELECT 'Daily', 'Stock', 2" }, request.Queries.Select(q => q.SQL).OrderBy(s => s));
        }

        [Theory]
        [InlineData(1, 0, 1)] // manual trigger passes even when disabled
        [InlineData(2, 1, 2)] // timer trigger passes when enabled
        [InlineData(2, 0, 0)] // timer trigger of a disabled report is dropped
        [InlineData(0, 1, 0)] // no trigger
        public void ScheduleCheckLetsThroughManualRunsAndTimerRunsOfEnabledReports(int runNow, int enabled, int expectedRunNow)
        {
            TestRegistry.ClearReports();
            TestRegistry.WriteReport("Schedule", new object[] { "Name", "Schedule", "Enabled", enabled, "RunNow", runNow },
                new[] { "Schedule", "SELECT 1", "Query" });

            var report = new Report("Schedule", null);

            Assert.Equal(expectedRunNow, report.RunNow);
            Assert.Equal(expectedRunNow != 0, report.Queries.Count == 1);
        }

        [Theory]
        [InlineData("InternalCSV", new[] { "queue,duration", "Sales,120", "Sales,60", "Support,300" })]
        [InlineData("InternalCSV_WithoutHeaders", new[] { "Sales,120", "Sales,60", "Support,300" })]
        [InlineData("Simple", new[] { "Sales" })]
        [InlineData("CSV", new string[0])]
        public void ExportFilterDecidesWhatTheCsvHolds(string filter, string[] expected)
        {
            TestRegistry.ClearReports();
            TestRegistry.WriteReport("Filter", new object[] { "Name", "Filter", "Enabled", 1, "RunNow", 1, "ExportFilter", filter },
                new[] { "Filter " + filter, "SELECT queue, duration FROM calls ORDER BY id", "Query" });
            string csv = Path.Combine(Application.StartupPath, "Reports", "Filter " + filter + ".csv");
            File.Delete(csv);
            var database = new DatabaseParameters(ConfigurationManager.ConnectionStrings["Master"].ConnectionString);
            Database.Start(database);

            var report = new Report("Filter", null);
            report.Run(database);
            Database.Stop();

            string separator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator.Substring(0, 1);
            Assert.Equal(expected.Select(l => l.Replace(",", separator)), File.ReadAllLines(csv));
            Assert.Equal(new[] { csv }, report.MailAttachments);
        }

        [Fact]
        public void CsvValuesHoldingTheSeparatorAQuoteOrALineBreak_StayOneField()
        {
            char separator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];
            TestRegistry.ClearReports();
            TestRegistry.WriteReport("Escape", new object[] { "Name", "Escape", "Enabled", 1, "RunNow", 1, "ExportFilter", "InternalCSV_WithoutHeaders" },
                new[] { "Escape", $"SELECT 'a{separator}b', 'say \"hi\"', 'two' || chr(10) || 'lines', 'plain'", "Query" });
            string csv = Path.Combine(Application.StartupPath, "Reports", "Escape.csv");
            File.Delete(csv);
            var database = new DatabaseParameters(ConfigurationManager.ConnectionStrings["Master"].ConnectionString);
            Database.Start(database);

            new Report("Escape", null).Run(database);
            Database.Stop();

            Assert.Equal($"\"a{separator}b\"{separator}\"say \"\"hi\"\"\"{separator}\"two\nlines\"{separator}plain" + Environment.NewLine, File.ReadAllText(csv));
        }
    }
}

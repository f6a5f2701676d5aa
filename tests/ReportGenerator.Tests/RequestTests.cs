using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.XPath;
using ReportGenerator.ModelsAndContracts.Dtos;
using ReportGenerator.Reporting;
using ReportGenerator.Reporting.Models;
using ReportGenerator.Reporting.Requests;
using Xunit;

namespace ReportGenerator.Tests
{
    /// <summary>The request the report jobs build from a task, its report and its columns.</summary>
    public class RequestTests
    {
        public RequestTests()
        {
            ProgramFolder.Prepare();
        }

        [Fact]
        public void RequestXml_KeepsOnlySelectedColumns_InTheirPositionOrder_AndCsvFollowsIt()
        {
            var request = new Request(true);
            request.GibBasisBerechnung.Zeilen.Liste.Add(new Zeile { RowType = "header", Col0 = "Agent", Col1 = "Hidden", Col2 = "Calls" });
            request.GibBasisBerechnung.Zeilen.Liste.Add(new Zeile { RowType = "data", Col0 = "Anna", Col1 = "x", Col2 = "7" });
            var columns = Enumerable.Range(0, 50).Select(i => new ReportColumnDto { ColumnCode = "Col" + i, Position = 10 + i }).ToList();
            columns[2].Position = 1;
            columns[2].SetSelected(true);
            columns[0].Position = 2;
            columns[0].SetSelected(true);

            request.XmlDocument = request.ToXmlDocument(columns);

            var rows = request.XmlDocument.XPathSelectElements("/Request/GibBasisBerechnung/Zeilen/Liste/Zeile").ToList();
            Assert.Equal(2, rows.Count);
            Assert.All(rows, row => Assert.Equal(new[] { "RowType", "Col2", "Col0" }, row.Elements().Select(e => e.Name.LocalName)));
            Assert.Equal("Calls;Agent;" + Environment.NewLine + "7;Anna;" + Environment.NewLine, request.ToCsvString());
        }

        [Fact]
        public void BuildFileName_ForCustomReports_NestsByTaskReportAndPrefixFolders()
        {
            var request = new Request(true)
            {
                Task = new TaskDto { Name = "Daily Calls" },
                Report = new ReportConfigDto { ReportName = "Queue/Report" }
            };

            var fileName = request.BuildFileName(".csv", @"Team A\Calls 2024", true);

            var taskFolder = Path.Combine(Application.StartupPath, "Reports", "Daily Calls");
            Assert.Equal(Path.Combine(taskFolder, "QueueReport", "Team A", "Calls 2024 Daily Calls.csv"), fileName);
            Assert.True(Directory.Exists(Path.GetDirectoryName(fileName)));
            Directory.Delete(taskFolder, true);
        }

        [Fact]
        public void ReplaceSpecialParams_TakesTheWeekFromTheSeed_AndEachCallGivesItsOwnText()
        {
            var request = new Request(true);
            var seed = new DateTime(2024, 2, 14, 15, 30, 0);

            Assert.Equal("Calls 02122024 000000", request.ReplaceSpecialParams(new Query { Description = "Calls <%FirstDayOfWeek%>" }, seed, ""));
            Assert.Equal("Prefix", request.ReplaceSpecialParams(new Query { Description = "Prefix" }, seed, ""));
        }

        [Theory]
        [InlineData("QR", ReportTypeCode.QUEUE_REPORT)]
        [InlineData("QAR", ReportTypeCode.QUEUE_AGENT_REPORT)]
        [InlineData("QASR", ReportTypeCode.QUEUE_AGENT_STATE_REPORT)]
        [InlineData("SHR", ReportTypeCode.VELVODEX_HOTLINE_REPORT)]
        [InlineData("SARIB", ReportTypeCode.VELVODEX_AGENT_INBOUND_REPORT)]
        [InlineData("SAROB", ReportTypeCode.VELVODEX_AGENT_OUTBOUND_REPORT)]
        [InlineData("SARIOB", ReportTypeCode.VELVODEX_AGENT_INOUTBOUND_REPORT)]
        [InlineData("SARI", ReportTypeCode.VELVODEX_AGENT_INTERNAL_REPORT)]
        [InlineData("SIBR", ReportTypeCode.VELVODEX_ITEMISED_BILL_REPORT)]
        public void ReportTypeCodes_FromTheDatabase_SelectTheirReportFunctionInGetData(string code, ReportTypeCode getDataCase)
        {
            // DataService.GetReportTypeCode returns the code named in ReportType.Code; GetData
            // switches on the report function's name.
            Assert.Equal(getDataCase, (ReportTypeCode)Enum.Parse(typeof(ReportTypeCode), code));
        }
    }
}

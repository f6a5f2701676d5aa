using System;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using ReportingConfig.UI.License;
using ReportingServices.Service;
using Xunit;

namespace ReportingServices.Tests
{
    public class ReportRunTests
    {
        private static string Csv(string description) => Path.Combine(Application.StartupPath, "Reports", description + ".csv");

        private static void CallService(ReportingService service, string method, params object[] args) =>
            typeof(ReportingService).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, args);

        [Fact]
        public void RunNowReportRunsBehindTheLicenceCheckReadsOverOdbcAndMailsItsCsv()
        {
            TestRegistry.ClearReports();
            string mailFolder = Path.Combine(Path.GetTempPath(), "reportingservices-mail-" + Guid.NewGuid());

            using (var sink = new SmtpSink.SmtpSink(0, mailFolder))
            {
                TestRegistry.WriteReport("Report1",
                    new object[] { "Name", "Calls", "Enabled", 1, "RunNow", 1, "MailEnabled", 1, "MailServer", "127.0.0.1", "MailServerPort", sink.Port,
                                   "MailSender", "report@reporting.example", "MailRecipient", "a@customer.example|b@customer.example",
                                   "ExportFilter", "InternalCSV", "ExportFilterParameter", "\"" },
                    new[] { "Calls <%Queue%>", "SELECT queue, duration FROM calls WHERE queue = '<%Queue%>' ORDER BY id", "Query" },
                    new object[] { "Queue", "Sales" });
                File.Delete(Csv("Calls Sales"));

                var service = new ReportingService();

                // The service's start: without the vendor's licence library the check answers Invalid,
                // and what it gates does not run.
                CallService(service, "OnStart", new object[] { new string[0] });
                Assert.Equal(LicenseInfo.LicenseType.Invalid, LicenseInfo.Mode);
                Thread.Sleep(1000);
                Assert.Equal(1, TestRegistry.GetValue("Report1", "RunNow"));
                Assert.False(File.Exists(Csv("Calls Sales")));

                // Behind the check: what OnStart starts with a valid licence.
                service.StartReporting();
                for (int i = 0; i < 300 && (int)TestRegistry.GetValue("Report1", "RunNow") != 0; i++) Thread.Sleep(100);
                CallService(service, "OnStop");

                Assert.Equal(0, TestRegistry.GetValue("Report1", "RunNow"));
                char sep = CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];
                Assert.Equal(new[] { $"\"queue\"{sep}\"duration\"", $"\"Sales\"{sep}\"120\"", $"\"Sales\"{sep}\"60\"" }, File.ReadAllLines(Csv("Calls Sales")));
                Assert.Equal(2, ((DataTable)Globals.ReportsCache["CallsQuery1"]).Rows.Count);

                string mail = Assert.Single(sink.Messages);
                Assert.Contains("Subject: valdaNo Reporting Services: Calls", mail);
                Assert.Contains("a@customer.example", mail);
                Assert.Contains("b@customer.example", mail);
                Assert.Contains("Calls Sales.csv", mail);
            }
        }
    }
}

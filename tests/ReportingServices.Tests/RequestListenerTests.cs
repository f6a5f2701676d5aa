extern alias configurator;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.Win32;
using ReportingServices.Service;
using Xunit;

namespace ReportingServices.Tests
{
    public class RequestListenerTests
    {
        [Fact]
        public void QueryStringStandsForTheReportGeneratorCommandLine()
        {
            // ?Action=GenerateReport&Type=6&standard-normal=&TaskId=1&UserName=admin&Timeout=5&Json as the listener reads it.
            var query = new NameValueCollection { { "Action", "GenerateReport" }, { "Type", "6" }, { "standard-normal", "" }, { "TaskId", "1" }, { "UserName", "admin" }, { "Timeout", "5" }, { null, "Json" } };

            Assert.Equal(new[] { "-standard-normal", "-TaskId=1", "-UserName=admin", "-Timeout=5", "-Json" }, RequestListener.ToArguments(query));
        }

        [Fact]
        public void ListenerWritesRegistryKeysAndAnswersReportRequestsWithTheReportGeneratorsStatus()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RequestListener.ServiceKey))
                key.DeleteValue("ListenerTestKey", false);
            var service = new ReportingService();
            // Behind the licence check: what OnStart starts with a valid licence.
            service.StartListener();

            try
            {
                // The configurator's own request class, pointed at this machine.
                configurator::ReportingConfig.UI.Configuration.ExecutionModusSpecifier.ServerName = "127.0.0.1";
                Type configuratorService = typeof(configurator::ReportingConfig.UI.Configuration.ExecutionModusSpecifier).Assembly.GetType("ReportingConfig.UI.Communication.ReportingService", true);

                Assert.Equal("OK", configuratorService.GetMethod("ConfigureRegistry").Invoke(null, new object[] { new Dictionary<string, string> { { "ListenerTestKey", "42" } } }));
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RequestListener.ServiceKey))
                    Assert.Equal("42", key.GetValue("ListenerTestKey"));

                // No SQL Server here: the ReportGenerator answers with its error status.
                Assert.Equal("UNKNOWN_ERROR", configuratorService.GetMethod("SendRequestToReportGenerator").Invoke(null, new object[] { "&standard-normal=&TaskId=1", 60 }));
            }
            finally
            {
                typeof(ReportingService).GetMethod("OnStop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(service, null);
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RequestListener.ServiceKey))
                    key.DeleteValue("ListenerTestKey", false);
            }
        }
    }
}

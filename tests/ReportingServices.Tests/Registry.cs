using System.Linq;
using Microsoft.Win32;
using Xunit;

// The tests share HKLM\SOFTWARE\valdaNo\Reporting Services\Reports and one database.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReportingServices.Tests
{
    /// <summary>Writes report definitions the way the settings dialog lays them out.</summary>
    internal static class TestRegistry
    {
        public const string ReportsKey = @"SOFTWARE\valdaNo\Reporting Services\Reports";

        public static void ClearReports()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\valdaNo\Reporting Services"))
                key.DeleteSubKeyTree("Reports", false);
        }

        public static void WriteReport(string key, object[] values, string[] queries = null, object[] parameters = null)
        {
            using (RegistryKey report = Registry.LocalMachine.CreateSubKey(ReportsKey + "\\" + key))
            {
                for (int i = 0; i < values.Length; i += 2)
                    report.SetValue((string)values[i], values[i + 1], values[i + 1] is int ? RegistryValueKind.DWord : RegistryValueKind.String);

                using (RegistryKey queryKey = report.CreateSubKey("Queries"))
                {
                    // (Description, SQL, Type) triples.
                    for (int i = 0; queries != null && i < queries.Length; i += 3)
                    {
                        int n = i / 3 + 1;
                        queryKey.SetValue("Query" + n + ".Description", queries[i]);
                        queryKey.SetValue("Query" + n, new[] { queries[i + 1] }, RegistryValueKind.MultiString);
                        queryKey.SetValue("Query" + n + ".Type", queries[i + 2]);
                        queryKey.SetValue("Query" + n + ".Timeout", 30, RegistryValueKind.DWord);
                        queryKey.SetValue("MaxQueries", n, RegistryValueKind.DWord);
                    }
                }

                using (RegistryKey parameterKey = report.CreateSubKey("Parameters"))
                    for (int i = 0; parameters != null && i < parameters.Length; i += 2)
                        parameterKey.SetValue((string)parameters[i], parameters[i + 1]);
            }
        }

        public static object GetValue(string key, string name)
        {
            using (RegistryKey report = Registry.LocalMachine.OpenSubKey(ReportsKey + "\\" + key))
                return report?.GetValue(name);
        }

        public static string[] ReportKeys()
        {
            using (RegistryKey reports = Registry.LocalMachine.OpenSubKey(ReportsKey))
                return reports == null ? new string[0] : reports.GetSubKeyNames().OrderBy(k => k).ToArray();
        }
    }
}

using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReportGenerator.Tests
{
    /// <summary>
    /// The program reads its settings file and the report engine exchange folders below
    /// Application.StartupPath, which under the test runner is the test host's folder, not the test
    /// output: the shipped settings file (copied to the test output) is put there fresh, and the
    /// exchange folders are made, as the build makes them next to ReportGenerator.exe.
    /// </summary>
    internal static class ProgramFolder
    {
        private static bool prepared;

        public static string ConfigFile => Path.Combine(Application.StartupPath, "ReportGenerator.dll.config");

        public static void Prepare()
        {
            if (prepared) return;
            var shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReportGenerator.dll.config");
            if (!string.Equals(Path.GetFullPath(shipped), Path.GetFullPath(ConfigFile)))
            {
                File.Copy(shipped, ConfigFile, true);
            }
            Directory.CreateDirectory(Path.Combine(Application.StartupPath, "ReportEngine", "DataExchange", "Prints"));
            prepared = true;
        }
    }
}

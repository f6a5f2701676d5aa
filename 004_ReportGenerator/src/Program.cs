/*
 * Entry point of a console program: it loads SmartInspect logging settings from a .sic file beside
 * the executable if that file exists, runs Toolbox.PerformActions on the arguments and prints its
 * result, and traces that call with enter and leave entries.
 */
using ReportGenerator.Helpers;
using ReportGenerator.ParametersConfiguration;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Gurock.SmartInspect;

namespace ReportGenerator
{
    class Program
    {
        /// <summary>
        /// Runs before Main, so logging is configured before any SiAuto call.
        /// </summary>
        static Program()
        {
            var configFilePath = Path.Combine(Application.StartupPath, "ReportGenerator.sic");

            if (File.Exists(configFilePath))
            {
                SiAuto.Si.LoadConfiguration(configFilePath);
            }
        }

        static void Main(string[] args)
        {
            // Registered first, so exceptions from PerformActions reach the event log.
            AppDomain.CurrentDomain.UnhandledException += UnhandledApplicationException;

            SiAuto.Main.EnterMethod("ReportGenerator::Program:PerformActions:Main");

            Console.WriteLine(Toolbox.PerformActions(args));

            // Skipped if PerformActions throws.
            SiAuto.Main.LeaveMethod("ReportGenerator::Program:PerformActions:Main");
        }

        private static void UnhandledApplicationException(Object Sender, UnhandledExceptionEventArgs e)
        {
            var ExceptionEvent = (Exception)e.ExceptionObject;
            EventLog.WriteEntry(Application.ProductName, "Unhandled application exception" + Environment.NewLine + ExceptionEvent.RemoveExceptionPath(), EventLogEntryType.Error, 0);
        }
    }
}

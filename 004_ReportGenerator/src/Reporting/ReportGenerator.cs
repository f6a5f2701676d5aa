using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Gurock.SmartInspect;
using ReportGenerator.FinCalcService;

namespace ReportGenerator.Reporting
{
    /// <summary>
    /// Hands a request to the report engine, either through its console (a request file) or
    /// through its web service. Both answer "console started" when the engine took the request.
    /// </summary>
    public static class ReportGenerator
    {
        public const string ConsoleStarted = "console started";

        /// <summary>
        /// Starts the report engine's console (ReportEngine\Console.exe in the program folder)
        /// with the request file; the engine writes its replies to DataExchange\Prints itself.
        /// </summary>
        public static string CallConsole(string requestFilePath)
        {
            var engineFolder = Path.Combine(Application.StartupPath, "ReportEngine");
            var startInfo = new ProcessStartInfo(Path.Combine(engineFolder, "Console.exe"), "\"" + requestFilePath + "\"")
            {
                WorkingDirectory = engineFolder,
                UseShellExecute = false,
                CreateNoWindow = true
            };
            SiAuto.Main.LogString(Level.Message, "ReportGenerator::ReportGenerator:CallConsole:Starting", startInfo.FileName + " " + startInfo.Arguments);

            using (Process.Start(startInfo))
            {
            }

            return ConsoleStarted;
        }

        /// <summary>
        /// Sends the request to the report engine's ISVR web service. The request text was written
        /// with the given encoding, whose preamble (BOM) is not part of the XML sent.
        /// </summary>
        public static string SendRequest(string xml, string setId, string mandantId, Encoding encoding)
        {
            var preamble = encoding.GetString(encoding.GetPreamble());
            if (preamble.Length > 0 && xml.StartsWith(preamble))
            {
                xml = xml.Substring(preamble.Length);
            }

            SiAuto.Main.LogMessage("ReportGenerator::ReportGenerator:SendRequest:SetId={0} MandantId={1}", setId, mandantId);
            using (var service = new ISVRservice())
            {
                var response = service.GetPVRResponse(xml);
                SiAuto.Main.LogString(Level.Message, "ReportGenerator::ReportGenerator:SendRequest:Response", response);
            }

            return ConsoleStarted;
        }
    }
}

using System;
using System.Linq;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Exceptions;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Configuration;
using static Gurock.SmartInspect.SiAuto;

namespace ReportingConfig.UI.Communication
{
    /// <summary>
    /// Sends HTTP GET requests to Report.html on ServerName:Port with
    /// Action=GenerateReport&amp;Type=6. The Timeout in seconds is passed both in the query and as
    /// the client timeout.
    /// </summary>
    internal class ReportingService
    {
        private static readonly string UserName;
        private static readonly string Timeout;
        private static readonly int    Port;

        /// <summary>
        /// Settings are read once per process, so later SetConfigItem changes to RequestTimeout or
        /// Port take effect only after a restart. The defaults are 3600 s and 5083. Port must be an
        /// integer, or the first use of this class fails. RequestTimeout is parsed on every call,
        /// and a FormatException there is not caught.
        /// </summary>
        static ReportingService()
        {
            UserName = Environment.UserName;
            Timeout  = Configurator.GetConfigItem("RequestTimeout", "3600");
            Port     = int.Parse(Configurator.GetConfigItem("Port", "5083"));
        }

        public static string GenerateReport(int taskId, string reportType)
        {
            Main.EnterMethod(Level.Debug, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            string response;
            try
            {
                // The order matters because "Customer" contains "Custom". E.g. "CustomReport"
                // gives custom-normal, "CustomerData" gives dataprotection-customer, and anything
                // unmatched gives standard-normal. The matching is case-sensitive.
                var reportAndType = "standard-normal";
                if (reportType.Contains("Custom") && !reportType.Contains("Customer")) { reportAndType = "custom-normal"; }
                else if (reportType.Contains("Employee")) { reportAndType = "dataprotection-employee"; }
                else if (reportType.Contains("Customer")) { reportAndType = "dataprotection-customer"; }
                else if (reportType.Contains("Retention")) { reportAndType = "retention-period"; }

                // The report kind is sent as a key with an empty value, e.g. "&custom-normal=".
                var requestUrl =
                    string.Format("http://{0}:{1}/Report.html?Action=GenerateReport&Type=6&{2}=&TaskId={3}&UserName={4}&Timeout={5}",
                                  ExecutionModusSpecifier.ServerName, Port, reportAndType, taskId, UserName, Timeout);
                Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateReport:RequestUrl", requestUrl);

                // The client waits 300 ms longer than the Timeout passed to the service.
                response = ReportGenerator.SendRequest(requestUrl, int.Parse(Timeout));
                Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateReport:Response", response);

                // Only an exact, case-sensitive "OK" counts as success, so a successful call
                // always returns "OK". "UNKNOWN_ERROR" raises UnknownException. Any other text,
                // "TIME_OUT" included, raises ReportGeneratorMissingException with the raw
                // response appended.
                if (response.Equals("UNKNOWN_ERROR", StringComparison.InvariantCultureIgnoreCase))
                {
                    response = RcLocalization.UnknownErrorException_Message;
                    throw new UnknownException(response);
                }

                if (!response.Equals("OK"))
                {
                    response = RcLocalization.InvalidParametersException_Message + " (" + response + ")";
                    throw new ReportGeneratorMissingException(response);
                }
            }
            catch (InvalidOperationException ex)
            {
                // Only InvalidOperationException is wrapped here; other exception types pass
                // through unchanged.
                Main.LogException(ex);
                throw new ReportGeneratorMissingException(ex.Message, ex);
            }
            finally { Main.LeaveMethod(Level.Debug, System.Reflection.MethodInfo.GetCurrentMethod().Name); }

            return response;
        }

        /// <summary>
        /// A type containing "Custom" but not "Customer" is sent as custom-normal and everything
        /// else as standard-normal. Dates use the sortable "s" format,
        /// yyyy-MM-ddTHH:mm:ss, with no offset.
        /// </summary>
        public static string GenerateReport(int taskId, string reportType, DateTime firstDate, DateTime lastDate)
        {
            Main.EnterMethod(Level.Debug, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            string response;
            try
            {
                var requestUrl =
                    string.Format(
                        "http://{0}:{1}/Report.html?Action=GenerateReport&Type=6&{2}&TaskId={3}&UserName={4}&FirstDay={5:s}&LastDay={6:s}&Timeout={7}",
                        ExecutionModusSpecifier.ServerName, Port, reportType.Contains("Custom") && !reportType.Contains("Customer") ? "custom-normal=" : "standard-normal=", taskId, UserName,
                        firstDate, lastDate, Timeout);
                Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateReport:RequestUrl", requestUrl);

                response = ReportGenerator.SendRequest(requestUrl, int.Parse(Timeout));
                Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateReport:Response", response);

                if (response.Equals("UNKNOWN_ERROR", StringComparison.InvariantCultureIgnoreCase))
                {
                    response = RcLocalization.UnknownErrorException_Message;
                    throw new UnknownException(response);
                }

                if (!response.Equals("OK"))
                {
                    response = RcLocalization.InvalidParametersException_Message + " (" + response + ")";
                    throw new ReportGeneratorMissingException(response);
                }
            }
            catch (InvalidOperationException ex)
            {
                Main.LogException(ex);
                throw new ReportGeneratorMissingException(ex.Message, ex);
            }
            finally { Main.LeaveMethod(Level.Debug, System.Reflection.MethodInfo.GetCurrentMethod().Name); }

            return response;
        }

        /// <summary>
        /// The task name is sent as ReportName next to TaskId. Success and error handling match
        /// GenerateReport.
        /// </summary>
        public static string GenerateLiveReport(int taskId, string taskName)
        {
            Main.EnterMethod(Level.Debug, nameof(GenerateReport));
            string response;
            try
            {
                var requestUrl =
                    string.Format("http://{0}:{1}/Report.html?Action=GenerateReport&Type=6&standard-live=&TaskId={2}&ReportName={3}&UserName={4}&Timeout={5}",
                                  ExecutionModusSpecifier.ServerName, Port, taskId, Uri.EscapeDataString(taskName), UserName, Timeout);
                Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateLiveReport:RequestUrl", requestUrl);

                response = ReportGenerator.SendRequest(requestUrl, int.Parse(Timeout));
                Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateLiveReport:Response", response);

                if (response.Equals("UNKNOWN_ERROR", StringComparison.InvariantCultureIgnoreCase))
                {
                    response = RcLocalization.UnknownErrorException_Message;
                    throw new UnknownException(response);
                }

                if (!response.Equals("OK"))
                {
                    response = RcLocalization.InvalidParametersException_Message + " (" + response + ")";
                    throw new ReportGeneratorMissingException(response);
                }
            }
            catch (InvalidOperationException ex)
            {
                Main.LogException(ex);
                throw new ReportGeneratorMissingException(ex.Message, ex);
            }
            finally { Main.LeaveMethod(Level.Debug, nameof(GenerateReport)); }

            return response;
        }

        /// <summary>
        /// A historical report identified only by CallHistoryId, sent as historical-old.
        /// </summary>
        public static string GenerateReport(int historicalSessionId)
        {
            Main.EnterMethod(Level.Debug, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            string response;
            try
            {
                var requestUrl =
                    string.Format(
                        "http://{0}:{1}/Report.html?Action=GenerateReport&Type=6&historical-old=&CallHistoryId={2}&UserName={3}&Timeout={4}",
                        ExecutionModusSpecifier.ServerName, Port, historicalSessionId, UserName, Timeout);
                Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateReport:RequestUrl", requestUrl);

                response = ReportGenerator.SendRequest(requestUrl, int.Parse(Timeout));
                Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateReport:Response", response);

                if (response.Equals("UNKNOWN_ERROR", StringComparison.InvariantCultureIgnoreCase))
                {
                    response = RcLocalization.UnknownErrorException_Message;
                    throw new UnknownException(response);
                }

                if (!response.Equals("OK"))
                {
                    response = RcLocalization.InvalidParametersException_Message + " (" + response + ")";
                    throw new ReportGeneratorMissingException(response);
                }
            }
            catch (InvalidOperationException ex)
            {
                Main.LogException(ex);
                throw new ReportGeneratorMissingException(ex.Message, ex);
            }
            finally { Main.LeaveMethod(Level.Debug, System.Reflection.MethodInfo.GetCurrentMethod().Name); }

            return response;
        }

        /// <summary>
        /// A historical report limited to a date range, sent as historical-new. Unlike the other
        /// overloads, it writes no Enter/Leave trace.
        /// </summary>
        public static string GenerateReport(int historicalSessionId, DateTime firstDay, DateTime lastDay)
        {
            try
            {
                var requestUrl =
                    string.Format(
                        "http://{0}:{1}/Report.html?Action=GenerateReport&Type=6&historical-new=&CallHistoryId={2}&UserName={3}&FirstDay={4:s}&LastDay={5:s}&Timeout={6}",
                        ExecutionModusSpecifier.ServerName, Port, historicalSessionId, UserName, firstDay, lastDay, Timeout);
                Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateReport:RequestUrl", requestUrl);

                var response = ReportGenerator.SendRequest(requestUrl, int.Parse(Timeout));
                Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateReport:Response", response);

                if (response.Equals("UNKNOWN_ERROR", StringComparison.InvariantCultureIgnoreCase))
                {
                    response = RcLocalization.UnknownErrorException_Message;
                    throw new UnknownException(response);
                }

                if (!response.Equals("OK"))
                {
                    response = RcLocalization.InvalidParametersException_Message + " (" + response + ")";
                    throw new ReportGeneratorMissingException(response);
                }

                return response;
            }
            catch (InvalidOperationException ex)
            {
                Main.LogException(ex);
                throw new ReportGeneratorMissingException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Uses a fixed 10-second timeout, independent of RequestTimeout. Direction=D2F is passed
        /// as it stands.
        /// </summary>
        public static string UpdateMailServerConfiguration()
        {
            try
            {
                var requestUrl =
                    string.Format("http://{0}:{1}/Report.html?Action=GenerateReport&Type=6&mail-server=&Direction=D2F&Timeout=10",
                                  ExecutionModusSpecifier.ServerName, Port);
                Main.LogString(Level.Message, "ReportConfig::ReportingService:UpdateMailServerConfiguration:RequestUrl", requestUrl);

                var response = ReportGenerator.SendRequest(requestUrl, 10);
                Main.LogString(Level.Message, "ReportConfig::ReportingService:UpdateMailServerConfiguration:Response", response);

                if (response.Equals("UNKNOWN_ERROR", StringComparison.InvariantCultureIgnoreCase))
                {
                    response = RcLocalization.UnknownErrorException_Message;
                    throw new UnknownException(response);
                }

                if (!response.Equals("OK"))
                {
                    response = RcLocalization.InvalidParametersException_Message + " (" + response + ")";
                    throw new ReportGeneratorMissingException(response);
                }

                return response;
            }
            catch (InvalidOperationException ex)
            {
                Main.LogException(ex);
                throw new ReportGeneratorMissingException(ex.Message, ex);
            }
        }

        /// <summary>
        /// The arguments are appended directly after Type=6, so they must start with "&amp;", e.g.
        /// "&amp;norderia=&amp;TaskId=7". The raw response, including "TIME_OUT" or "UNKNOWN_ERROR", is
        /// returned without the OK check.
        /// </summary>
        public static string SendRequestToReportGenerator(string arguments, int timeout)
        {
            var requestUrl = string.Format("http://{0}:{1}/Report.html?Action=GenerateReport&Type=6{2}&Timeout={3}",
                                           ExecutionModusSpecifier.ServerName, Port, arguments, timeout);
            Main.LogString(Level.Message, "ReportConfig::ReportingService:SendRequestToReportGenerator:RequestUrl", requestUrl);

            return ReportGenerator.SendRequest(requestUrl, timeout);
        }

        /// <summary>
        /// The NORDERIA calls return the raw response without checking it or throwing, so the caller
        /// must test for "OK". Create and Update identify the task by TaskId, Delete by TaskName.
        /// </summary>
        public static string CreateNorderiaTask(int taskId)
        {
            var requestUrl = string.Format("http://{0}:{1}/Report.html?Action=GenerateReport&Type=6&norderia=&norderia-action=Create&TaskId={2}&Timeout={3}",
                                           ExecutionModusSpecifier.ServerName, Port, taskId, Timeout);
            Main.LogString(Level.Message, "ReportConfig::ReportingService:CreateNorderiaTask:RequestUrl", requestUrl);

            return ReportGenerator.SendRequest(requestUrl, int.Parse(Timeout));
        }

        public static string UpdateNorderiaTask(int taskId)
        {
            var requestUrl = string.Format("http://{0}:{1}/Report.html?Action=GenerateReport&Type=6&norderia=&norderia-action=Update&TaskId={2}&Timeout={3}",
                                           ExecutionModusSpecifier.ServerName, Port, taskId, Timeout);
            Main.LogString(Level.Message, "ReportConfig::ReportingService:UpdateNorderiaTask:RequestUrl", requestUrl);

            return ReportGenerator.SendRequest(requestUrl, int.Parse(Timeout));
        }

        public static string DeleteNorderiaTask(string taskName)
        {
            var requestUrl = string.Format("http://{0}:{1}/Report.html?Action=GenerateReport&Type=6&norderia=&norderia-action=Delete&TaskName={2}&Timeout={3}",
                                           ExecutionModusSpecifier.ServerName, Port, Uri.EscapeDataString(taskName), Timeout);
            Main.LogString(Level.Message, "ReportConfig::ReportingService:DeleteNorderiaTask:RequestUrl", requestUrl);

            return ReportGenerator.SendRequest(requestUrl, int.Parse(Timeout));
        }
    }
}

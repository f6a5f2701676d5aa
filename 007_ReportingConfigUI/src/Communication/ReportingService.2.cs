using System;
using System.Xml.Serialization;
using ReportingConfig.ModelsAndContracts.Exceptions;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Configuration;
using System.Collections.Generic;
using System.Linq;
using Gurock.SmartInspect;

namespace ReportingConfig.UI.Communication
{
    /// <summary>
    /// Builds the HTTP query strings for the report generator and maps its replies to exceptions;
    /// every call except ConfigureRegistry and the final SendRequestToReportGenerator and Norderia
    /// helpers requires the exact reply "OK".
    /// </summary>
    internal class ReportingService
    {
        private static readonly int Port;
        private static readonly string UserName;
        private static readonly string Timeout;

        /// <summary>
        /// Read once per process, so later changes to RequestTimeout or Port in the config need a
        /// restart; a non-numeric Port throws a TypeInitializationException on first use.
        /// </summary>
        static ReportingService()
        {
            UserName = Environment.UserName;
            // Kept as a string because it goes verbatim into URLs; it is parsed with int.Parse on
            // each request, so a non-numeric value throws there.
            Timeout = Configurator.Get("RequestTimeout", "3600");
            Port = int.Parse(Configurator.Get("Port", "5083"));
        }

        /// <summary>
        /// Generate Report with all data
        /// </summary>
        public static string GenerateReport(int taskId, string reportType)
        {
            SiAuto.Main.EnterMethod(Level.Debug, "GenerateReport");
            try
            {
                string temp = "standard-normal";
                // Checked first but excluding "Customer", because "Customer" contains "Custom" and
                // must reach the data-protection branch instead.
                if (reportType.Contains("Custom") && !reportType.Contains("Customer"))
                {
                    temp = "custom-normal";
                }
                else if (reportType.Contains("Employee"))
                {
                    temp = "dataprotection-employee";
                }
                else if (reportType.Contains("Customer"))
                {
                    temp = "dataprotection-customer";
                }
                else if (reportType.Contains("Retention"))
                {
                    temp = "retention-period";
                }

                // The report kind is a valueless flag parameter such as "custom-normal=". Values
                // are not URL-encoded, so UserName must not hold '&' or spaces.
                var url = $@"http://{ExecutionModusSpecifier.ServerName}:{Port}/?Action=GenerateReport&Type=6&{temp}=&TaskId={taskId}&UserName={UserName}&Timeout={Timeout}";
                SiAuto.Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateReport:RequestUrl", url);
                var response = ReportGenerator.SendRequest(url, int.Parse(Timeout));
                SiAuto.Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateReport:Response", response);
                // TIME_OUT is not matched here and ends up in the generic invalid-parameters error
                // below.
                if (response.Equals("UNKNOWN_ERROR", StringComparison.InvariantCultureIgnoreCase))
                {
                    response = RcLocalization.UnknownErrorException_Message;
                    throw new UnknownException(response);
                }
                // Case-sensitive, unlike the UNKNOWN_ERROR check above.
                if (!response.Equals("OK"))
                {
                    response = RcLocalization.InvalidParametersException_Message + @" (" + response + @")";
                    throw new ReportGeneratorMissingException(response);
                }
                return response;
            }
            catch (InvalidOperationException exc)
            {
                SiAuto.Main.LogException(exc);
                // Any InvalidOperationException, including one thrown while sending, is reported
                // as a missing report generator.
                throw new ReportGeneratorMissingException(exc.Message, exc);
            }
            finally
            {
                SiAuto.Main.LeaveMethod(Level.Debug, "GenerateReport");
            }
        }

        public static string GenerateReport(int taskId, string reportType, DateTime firstDate, DateTime lastDate)
        {
            SiAuto.Main.EnterMethod(Level.Debug, "GenerateReport");
            try
            {
                // Only Custom versus standard is distinguished here; other type names, "Customer"
                // ones included, fall back to standard-normal.
                string temp = reportType.Contains("Custom") && !reportType.Contains("Customer") ? "custom-normal=" : "standard-normal=";

                // Dates use the sortable "s" format, e.g. 2020-01-31T00:00:00, which needs no URL
                // escaping.
                var url = $@"http://{ExecutionModusSpecifier.ServerName}:{Port}/?Action=GenerateReport&Type=6&{temp}&TaskId={taskId}&UserName={UserName}&FirstDay={firstDate:s}&LastDay={lastDate:s}&Timeout={Timeout}";

                SiAuto.Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateReport:RequestUrl", url);
                var response = ReportGenerator.SendRequest(url, int.Parse(Timeout));
                SiAuto.Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateReport:Response", response);

                if (response.Equals("UNKNOWN_ERROR", StringComparison.InvariantCultureIgnoreCase))
                {
                    response = RcLocalization.UnknownErrorException_Message;
                    throw new UnknownException(response);
                }
                if (!response.Equals("OK"))
                {
                    response = RcLocalization.InvalidParametersException_Message + @" (" + response + @")";
                    throw new ReportGeneratorMissingException(response);
                }

                return response;
            }
            catch (InvalidOperationException exc)
            {
                SiAuto.Main.LogException(exc);
                throw new ReportGeneratorMissingException(exc.Message, exc);
            }
            finally
            {
                SiAuto.Main.LeaveMethod(Level.Debug, "GenerateReport");
            }
        }

        public static string GenerateLiveReport(int taskId, string taskName)
        {
            SiAuto.Main.EnterMethod(Level.Debug, "GenerateReport");
            try
            {
                // taskName is escaped, so names with '&', '#' or spaces arrive whole.
                var url = $@"http://{ExecutionModusSpecifier.ServerName}:{Port}/?Action=GenerateReport&Type=6&standard-live=&TaskId={taskId}&ReportName={Uri.EscapeDataString(taskName)}&UserName={UserName}&Timeout={Timeout}";
                SiAuto.Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateLiveReport:RequestUrl", url);
                var response = ReportGenerator.SendRequest(url, int.Parse(Timeout));
                SiAuto.Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateLiveReport:Response", response);
                if (response.Equals("UNKNOWN_ERROR", StringComparison.InvariantCultureIgnoreCase))
                {
                    response = RcLocalization.UnknownErrorException_Message;
                    throw new UnknownException(response);
                }
                if (!response.Equals("OK"))
                {
                    response = RcLocalization.InvalidParametersException_Message + @" (" + response + @")";
                    throw new ReportGeneratorMissingException(response);
                }

                return response;
            }
            catch (InvalidOperationException exc)
            {
                SiAuto.Main.LogException(exc);
                throw new ReportGeneratorMissingException(exc.Message, exc);
            }
            finally
            {
                SiAuto.Main.LeaveMethod(Level.Debug, "GenerateReport");
            }
        }

        /// <summary>
        /// Takes a call-history id and requests the historical-old variant, with no date range.
        /// </summary>
        public static string GenerateReport(int historicalSessionId)
        {
            SiAuto.Main.EnterMethod(Level.Debug, "GenerateReport");
            try
            {
                var url = $@"http://{ExecutionModusSpecifier.ServerName}:{Port}/?Action=GenerateReport&Type=6&historical-old=&CallHistoryId={historicalSessionId}&UserName={UserName}&Timeout={Timeout}";
                SiAuto.Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateReport:RequestUrl", url);
                var response = ReportGenerator.SendRequest(url, int.Parse(Timeout));
                SiAuto.Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateReport:Response", response);
                if (response.Equals("UNKNOWN_ERROR", StringComparison.InvariantCultureIgnoreCase))
                {
                    response = RcLocalization.UnknownErrorException_Message;
                    throw new UnknownException(response);
                }
                if (!response.Equals("OK"))
                {
                    response = RcLocalization.InvalidParametersException_Message + @" (" + response + @")";
                    throw new ReportGeneratorMissingException(response);
                }
                return response;
            }
            catch (InvalidOperationException exc)
            {
                SiAuto.Main.LogException(exc);
                throw new ReportGeneratorMissingException(exc.Message, exc);
            }
            finally
            {
                SiAuto.Main.LeaveMethod(Level.Debug, "GenerateReport");
            }
        }

        /// <summary>
        /// Unlike the other overloads, this one does not log method entry or exit.
        /// </summary>
        public static string GenerateReport(int historicalSessionId, DateTime firstDay, DateTime lastDay)
        {
            try
            {
                var url = $@"http://{ExecutionModusSpecifier.ServerName}:{Port}/?Action=GenerateReport&Type=6&historical-new=&CallHistoryId={historicalSessionId}&UserName={UserName}&FirstDay={firstDay:s}&LastDay={lastDay:s}&Timeout={Timeout}";
                SiAuto.Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateReport:RequestUrl", url);
                var response = ReportGenerator.SendRequest(url, int.Parse(Timeout));
                SiAuto.Main.LogString(Level.Message, "ReportConfig::ReportingService:GenerateReport:Response", response);

                if (response.Equals("UNKNOWN_ERROR", StringComparison.InvariantCultureIgnoreCase))
                {
                    response = RcLocalization.UnknownErrorException_Message;
                    throw new UnknownException(response);
                }
                if (!response.Equals("OK"))
                {
                    response = RcLocalization.InvalidParametersException_Message + @" (" + response + @")";
                    throw new ReportGeneratorMissingException(response);
                }
                return response;
            }
            catch (InvalidOperationException exc)
            {
                SiAuto.Main.LogException(exc);
                throw new ReportGeneratorMissingException(exc.Message, exc);
            }
        }

        public static string UpdateMailServerConfiguration()
        {
            string response;
            try
            {
                // Uses a fixed 10-second timeout that ignores RequestTimeout.
                var url = $@"http://{ExecutionModusSpecifier.ServerName}:{Port}/?Action=GenerateReport&Type=6&mail-server=&Direction=D2F&Timeout=10";
                SiAuto.Main.LogString(Level.Message, "ReportConfig::ReportingService:UpdateMailServerConfiguration:RequestUrl", url);
                response = ReportGenerator.SendRequest(url, 10);
                SiAuto.Main.LogString(Level.Message, "ReportConfig::ReportingService:UpdateMailServerConfiguration:Response", response);
                if (response.Equals("UNKNOWN_ERROR", StringComparison.InvariantCultureIgnoreCase))
                {
                    response = RcLocalization.UnknownErrorException_Message;
                    throw new UnknownException(response);
                }
                if (!response.Equals("OK"))
                {
                    response = RcLocalization.InvalidParametersException_Message + @" (" + response + @")";
                    throw new ReportGeneratorMissingException(response);
                }
            }
            catch (InvalidOperationException exc)
            {
                SiAuto.Main.LogException(exc);
                throw new ReportGeneratorMissingException(exc.Message, exc);
            }
            return response;
        }

        public static string ConfigureRegistry(Dictionary<string, string> keyValues)
        {
            // Keys and values are joined unescaped, e.g. {A:1, B:2} becomes "A=1&B=2"; an empty
            // dictionary leaves "&&" in the URL.
            var joinedKeyValueParameter = string.Join("&", keyValues.Select(e => e.Key + @"=" + e.Value));

            var url =$@"http://{ExecutionModusSpecifier.ServerName}:{Port}/?Action=SetRegistryKeys&configure=&{joinedKeyValueParameter}&Timeout=5";
            SiAuto.Main.LogString(Level.Message, "ReportConfig::ReportingService:ConfigureRegistry:RequestUrl", url);
            // The raw reply, including the TIME_OUT and UNKNOWN_ERROR sentinels, is returned
            // unchecked.
            var response = ReportGenerator.SendRequest(url, 5);
            return response;
        }

        public static string SendRequestToReportGenerator(string arguments, int timeout)
        {
            // arguments is appended directly after Type=6, so it must start with '&'.
            var url = $@"http://{ExecutionModusSpecifier.ServerName}:{Port}/?Action=GenerateReport&Type=6{arguments}&Timeout={timeout}";
            SiAuto.Main.LogString(Level.Message, "ReportConfig::ReportingService:SendRequestToReportGenerator:RequestUrl", url);
            var response = ReportGenerator.SendRequest(url, timeout);
            return response;
        }

        /// <summary>
        /// The Norderia helpers return the raw reply without checking for "OK".
        /// </summary>
        public static string CreateNorderiaTask(int taskId)
        {
            var url = $@"http://{ExecutionModusSpecifier.ServerName}:{Port}/?Action=GenerateReport&Type=6&norderia=&norderia-action=Create&TaskId={taskId}&Timeout={Timeout}";
            SiAuto.Main.LogString(Level.Message, "ReportConfig::ReportingService:CreateNorderiaTask:RequestUrl", url);
            var result = ReportGenerator.SendRequest(url, int.Parse(Timeout));
            return result;
        }

        public static string UpdateNorderiaTask(int taskId)
        {
            var url = $@"http://{ExecutionModusSpecifier.ServerName}:{Port}/?Action=GenerateReport&Type=6&norderia=&norderia-action=Update&TaskId={taskId}&Timeout={Timeout}";
            SiAuto.Main.LogString(Level.Message, "ReportConfig::ReportingService:UpdateNorderiaTask:RequestUrl", url);
            var result = ReportGenerator.SendRequest(url, int.Parse(Timeout));
            return result;
        }

        public static string DeleteNorderiaTask(string taskName)
        {
            var url = $@"http://{ExecutionModusSpecifier.ServerName}:{Port}/?Action=GenerateReport&Type=6&norderia=&norderia-action=Delete&TaskName={Uri.EscapeDataString(taskName)}&Timeout={Timeout}";
            SiAuto.Main.LogString(Level.Message, "ReportConfig::ReportingService:DeleteNorderiaTask:RequestUrl", url);
            var result = ReportGenerator.SendRequest(url, int.Parse(Timeout));
            return result;
        }
    }
}

using System;
using System.IO;
using System.Net;
using static Gurock.SmartInspect.SiAuto;

namespace ReportingConfig.UI.Communication
{
    public class ReportGenerator
    {
        /// <param name="url">Requeset-URL</param>
        /// <param name="timeout">Timeout in Seconds</param>
        public static string SendRequest(string url, int timeout)
        {
            try
            {
                var request = WebRequest.Create(url);
                // Converts seconds to milliseconds and adds 300 ms of slack. A value of 0 or less
                // means no limit (-1). E.g. 3600 gives 3,600,300 ms.
                request.Timeout     = timeout <= 0 ? -1 : timeout * 1000 + 300;
                request.Method      = "GET";
                request.ContentType = "text/html";

                // The body is returned unchanged. Every WebException, including HTTP errors and
                // refused connections, is reported as "TIME_OUT".
                var response = request.GetResponse();
                using (var stream = response.GetResponseStream()) { if (stream != null) return new StreamReader(stream).ReadToEnd(); }
            }
            catch (WebException ex)
            {
                Main.LogException("ReportConfig::ReportGenerator", ex);
                return "TIME_OUT";
            }
            catch (TimeoutException ex)
            {
                Main.LogException("ReportConfig::ReportGenerator", ex);
                return "TIME_OUT";
            }

            return "UNKNOWN_ERROR";
        }
    }
}

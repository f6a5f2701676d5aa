using System;
using System.Net;
using System.IO;
using ReportingConfig.UI.Configuration;
using Gurock.SmartInspect;

namespace ReportingConfig.UI.Communication
{
    /// <summary>
    /// Sends a GET to the report generator and turns transport failures into sentinel strings
    /// instead of exceptions.
    /// </summary>
    public class ReportGenerator
    {   public static string SendRequest(string url, int timeout)
        {
            try
            {
                WebRequest webRequest = WebRequest.Create(url);
                // Timeout is given in seconds and converted to milliseconds plus 300 ms of slack,
                // e.g. 3600 becomes 3600300; zero or negative means no limit (-1).
                webRequest.Timeout = timeout <= 0 ? -1 : timeout * 1000 + 300;
                webRequest.Method = "GET";
                webRequest.ContentType = "text/html";

                using (var stream = webRequest.GetResponse().GetResponseStream())
                {
                    if (stream != null) {
                        var reader = new StreamReader(stream);
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (WebException e)
            {
                SiAuto.Main.LogException("ReportingConfig::ReportGenerator", e);
                // Any WebException, including refused connections and HTTP errors, is reported as
                // TIME_OUT.
                return "TIME_OUT";
            }
            catch (TimeoutException e)
            {
                SiAuto.Main.LogException("ReportingConfig::ReportGenerator", e);
                return "TIME_OUT";
            }
            // Reached only when the response stream is null.
            return "UNKNOWN_ERROR";
        }
    }
}

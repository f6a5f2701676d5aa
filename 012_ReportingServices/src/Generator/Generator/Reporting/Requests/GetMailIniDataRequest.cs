/*
 * Asks the backend for mail settings from an ini file and copies the reply into the data service.
 * The constructor fills the header and the ini payload. Handle must run after it: it gives the
 * request a fresh GUID as its reply file name, serializes and sends the request, and then polls
 * for that reply file. If the file appears, it deserializes it and writes each present Mail, SSL
 * and Logging section as a category followed by its key/value entries. A non-OK send result or a
 * missing file ends Handle quietly, with nothing stored and nothing returned.
 */
namespace ReportingServices.Generator.Generator.Reporting.Requests
{
    using System.Xml.Serialization;
    using Models;
    using Responses;
    using Service.Tracing;
    using Gurock.SmartInspect;
    using System;
    using System.Threading;
    using System.Windows.Forms;
    using ModelsAndContracts.Dtos;

    /// <summary>
    /// Serialized with the root element "Request"; the backend reads its method name from the
    /// header.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Request")]
    public class GetMailIniDataRequest : ReportingServices.Generator.Generator.Reporting.Requests.Request
    {
        /// <summary>
        /// XmlSerializer needs a parameterless constructor to rebuild the request from XML.
        /// </summary>
        public GetMailIniDataRequest() : base()
        {
        }

        public GetMailIniDataRequest(string iniFile)
        {
            // The method name matches the element name of the payload that follows.
            Header = new Header
            {
                Method = "GibIniDaten"
            };

            GibIniDaten = new GibIniDaten
            {
                IniFile = iniFile
            };
        }

        [XmlElement("GibIniDaten")]
        public GibIniDaten GibIniDaten { get; set; }

        /// <summary>
        /// Has no return value, so callers cannot tell whether any settings were stored.
        /// </summary>
        public void Handle()
        {
            // Each call gets a unique name, so separate runs never read each other's reply files.
            string guidForReuestFile = Guid.NewGuid().ToString();
            Parameter = new Parameter();
            // The backend is handed this name, and the reply is later read from "<guid>.xml" under
            // the Prints folder.
            Parameter.Pdf.ReplyResponse2File = guidForReuestFile;

            // Serialization has to come after Parameter is replaced, or the sent XML would not
            // carry the reply file name.
            XmlDocument = ToXmlDocument();

            string errorCode = Send(0);

            // The compare ignores case, so "ok" and "OK" both count as success.
            if (errorCode.Equals(ErrorCode.OK.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                string path = System.IO.Path.Combine(Application.StartupPath, "ReportEngine", "DataExchange", "Prints",
                    guidForReuestFile + ".xml");
                ReportingServices.Service.Tracing.Generator.LogString(Level.Message,
                    "ReportGenerator::GetMailIniDataRequest:Handle:ResponseFilePath", path);

                // The reply may be written after Send returns, so the file is polled.
                bool fileDoesExist = System.IO.File.Exists(path);
                int attempts = 1;
                // Attempts start at 1 and the loop runs while they are at most 5, giving up to
                // five 2-second sleeps: 10 seconds of waiting at most after the first check.
                while (!fileDoesExist && attempts <= 5)
                {
                    attempts++;
                    Thread.Sleep((int) TimeSpan.FromSeconds(2).TotalMilliseconds);
                    fileDoesExist = System.IO.File.Exists(path);
                }

                if (fileDoesExist)
                {
                    string responseFile = ReadFile(path);
                    ReportingServices.Service.Tracing.Generator.LogString(Level.Message,
                        "ReportGenerator::GetMailIniDataRequest:Handle:ResponseFile", path);
                    // The reply XML is parsed into the response type; any section missing from it
                    // stays null and is skipped below.
                    var mailIniData = (GetMailIniDataResponse) Deserialize(responseFile, typeof(GetMailIniDataResponse));

                    if (mailIniData.Mail != null)
                    {
                        // The password is left out of this trace line, although it is still stored
                        // below.
                        ReportingServices.Service.Tracing.Generator.LogString(Level.Message,
                            "ReportGenerator::GetMailIniDataRequest:Handle:Mail",
                            $"Server={mailIniData.Mail.Server}, Username={mailIniData.Mail.Username}, FromAdress={mailIniData.Mail.FromAdress}");
                        // The category row is written before its key/value rows, which refer to it
                        // by name.
                        DataService.UpdateMailServerCategory(new MailServerCategoryDto()
                        {
                            CategoryName = "Mail"
                        });
                        // mail keyvalue pair for mail server
                        DataService.UpdateMailServerKeyValue(new MailServerKeyValueDto()
                        {
                            Category = "Mail",
                            MailServerKey = "Server",
                            MailServerValue = mailIniData.Mail.Server
                        });
                        // mail keyvalue pair for username
                        DataService.UpdateMailServerKeyValue(new MailServerKeyValueDto()
                        {
                            Category = "Mail",
                            MailServerKey = "Username",
                            MailServerValue = mailIniData.Mail.Username
                        });
                        // mail keyvalue pair for password
                        DataService.UpdateMailServerKeyValue(new MailServerKeyValueDto()
                        {
                            Category = "Mail",
                            MailServerKey = "Password",
                            MailServerValue = mailIniData.Mail.Password
                        });
                        // mail keyvalue pair for from address
                        DataService.UpdateMailServerKeyValue(new MailServerKeyValueDto()
                        {
                            Category = "Mail",
                            MailServerKey = "FromAdress",
                            MailServerValue = mailIniData.Mail.FromAdress
                        });
                    }

                    // Port and the SSL flag are stored as their ToString text.
                    if (mailIniData.SSL != null)
                    {
                        ReportingServices.Service.Tracing.Generator.LogObject(Level.Message,
                            "ReportGenerator::GetMailIniDataRequest:Handle:SSL", mailIniData.SSL);
                        DataService.UpdateMailServerCategory(new MailServerCategoryDto()
                        {
                            CategoryName = "SSL"
                        });

                        // ssl keyvalue pair for use ssl?
                        DataService.UpdateMailServerKeyValue(new MailServerKeyValueDto()
                        {
                            Category = "SSL",
                            MailServerKey = "UseSSL",
                            MailServerValue = mailIniData.SSL.UseSSL.ToString()
                        });
                        // ssl keyvalue pair for port
                        DataService.UpdateMailServerKeyValue(new MailServerKeyValueDto()
                        {
                            Category = "SSL",
                            MailServerKey = "Port",
                            MailServerValue = mailIniData.SSL.Port.ToString()
                        });
                    }

                    // Only the log file path is taken from this section.
                    if (mailIniData.Logging != null)
                    {
                        ReportingServices.Service.Tracing.Generator.LogObject(Level.Message,
                            "ReportGenerator::GetMailIniDataRequest:Handle:Logging", mailIniData.Logging);
                        DataService.UpdateMailServerCategory(new MailServerCategoryDto()
                        {
                            CategoryName = "Logging"
                        });
                        // logging keyvalue pair for log file path
                        DataService.UpdateMailServerKeyValue(new MailServerKeyValueDto()
                        {
                            Category = "Logging",
                            MailServerKey = "File",
                            MailServerValue = mailIniData.Logging.File
                        });
                    }
                }
            }
        }
    }
}

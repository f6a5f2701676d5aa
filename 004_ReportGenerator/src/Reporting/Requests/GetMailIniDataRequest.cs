/*
 * Asks the report engine for the mail settings of an ini file and copies them into the data
 * service. The iniFile constructor sets the header and payload. Handle names a reply file with a
 * fresh GUID, serializes and sends the request, and, if the send reply says the console started,
 * polls the exchange folder for that file. The file's XML becomes a GetMailIniDataResponse, and
 * each section present (Mail, SSL, Logging) is written as a category plus its key/value rows.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Gurock.SmartInspect;
using ReportGenerator.ModelsAndContracts.Dtos;
using ReportGenerator.Reporting.Models;
using ReportGenerator.Reporting.Responses;

namespace ReportGenerator.Reporting.Requests
{
    /// <summary>
    /// Serialized with the root element name Request rather than the class name.
    /// </summary>
    [XmlRootAttribute("Request")]
    public class GetMailIniDataRequest : Request
    {
        /// <summary>
        /// XmlSerializer needs a parameterless constructor; this one sets neither Header nor
        /// GibIniDaten.
        /// </summary>
        public GetMailIniDataRequest()
        {
        }

        public GetMailIniDataRequest(string iniFile)
        {
            // Header.Method carries the same name as the GibIniDaten payload property set next.
            Header = new Header() {Method = "GibIniDaten"};
            GibIniDaten = new GibIniDaten
            {
                IniFile =  iniFile
            };
        }

        public void Handle()
        {
            // A fresh GUID gives each call its own reply file name, so a reply left from an
            // earlier call is not picked up.
            string fileName = Guid.NewGuid().ToString();
            // The nested Pdf initializer assigns into the Pdf instance that Parameter's
            // constructor must already have created; any earlier Parameter is replaced whole.
            Parameter = new Parameter()
                             {
                                 Pdf = { ReplyResponse2File = fileName }
                             };

            // The XML must be built after Parameter is set, or the reply file name would not be in
            // the request.
            XmlDocument = ToXmlDocument();
            // Any other reply text, compared ignoring case, skips everything below, so nothing is
            // stored.
            if (Send().Equals("console started", StringComparison.InvariantCultureIgnoreCase))
            {
                //2nd response - wait for response2file and read it
                string filePath = Path.Combine(Application.StartupPath, "ReportEngine", "DataExchange", "Prints", fileName + ".xml");
                SiAuto.Main.LogString(Level.Message, "ReportGenerator::GetMailIniDataRequest:Handle:ResponseFilePath", filePath);

                bool response2FileExists = File.Exists(filePath);
                int counter = 1;
                // The file is checked once before the loop, then up to five more times two seconds
                // apart. The counter runs 1 to 5, so there are at most six checks and ten seconds
                // of waiting.
                while (!response2FileExists && counter <= 5)
                {
                    counter++;
                    Thread.Sleep(2000);
                    response2FileExists = File.Exists(filePath);
                }

                // If the file never appears, the method returns without error or log entry.
                if (response2FileExists)
                {
                    string responseXml = ReadFile(filePath);
                    // Logs 0 when ReadFile gives null.
                    SiAuto.Main.LogInt(Level.Message, "ReportGenerator::GetMailIniDataRequest:Handle:ResponseFileLength", responseXml == null ? 0 : responseXml.Length);

                    GetMailIniDataResponse getMailIniDataResponse = (GetMailIniDataResponse) Deserialize(responseXml, typeof (GetMailIniDataResponse));

                    // Each section is stored only when the response contains it, so a missing
                    // section leaves its stored values untouched.
                    if (getMailIniDataResponse.Mail != null)
                    {
                        SiAuto.Main.LogString(Level.Message, "ReportGenerator::GetMailIniDataRequest:Handle:Mail",
                            "Server=" + getMailIniDataResponse.Mail.Server + ", Username=" + getMailIniDataResponse.Mail.Username);

                        // The category row is written before its keys, which use the same Category
                        // string.
                        DataService.UpdateMailServerCategory(new MailServerCategoryDto
                        {
                            CategoryName = "Mail"
                        });

                        DataService.UpdateMailServerKeyValue(new MailServerKeyValueDto()
                        {
                            Category = "Mail",
                            MailServerKey = "Server",
                            MailServerValue = getMailIniDataResponse.Mail.Server
                        });

                        DataService.UpdateMailServerKeyValue(new MailServerKeyValueDto()
                        {
                            Category = "Mail",
                            MailServerKey = "Username",
                            MailServerValue = getMailIniDataResponse.Mail.Username
                        });

                        // The password is stored, but the log line above leaves it out.
                        DataService.UpdateMailServerKeyValue(new MailServerKeyValueDto()
                        {
                            Category = "Mail",
                            MailServerKey = "Password",
                            MailServerValue = getMailIniDataResponse.Mail.Password
                        });

                        DataService.UpdateMailServerKeyValue(new MailServerKeyValueDto()
                        {
                            Category = "Mail",
                            MailServerKey = "FromAdress",
                            MailServerValue = getMailIniDataResponse.Mail.FromAdress
                        });
                    }

                    if (getMailIniDataResponse.SSL != null)
                    {
                        SiAuto.Main.LogObject(Level.Message, "ReportGenerator::GetMailIniDataRequest:Handle:SSL", getMailIniDataResponse.SSL);
                        DataService.UpdateMailServerCategory(new MailServerCategoryDto
                        {
                            CategoryName = "SSL"
                        });

                        // UseSSL and Port are stored as their ToString text.
                        DataService.UpdateMailServerKeyValue(new MailServerKeyValueDto()
                        {
                            Category = "SSL",
                            MailServerKey = "UseSSL",
                            MailServerValue = getMailIniDataResponse.SSL.UseSSL.ToString()
                        });

                        DataService.UpdateMailServerKeyValue(new MailServerKeyValueDto()
                        {
                            Category = "SSL",
                            MailServerKey = "Port",
                            MailServerValue = getMailIniDataResponse.SSL.Port.ToString()
                        });
                    }

                    if (getMailIniDataResponse.Logging != null)
                    {
                        SiAuto.Main.LogObject(Level.Message, "ReportGenerator::GetMailIniDataRequest:Handle:Logging", getMailIniDataResponse.Logging);

                        DataService.UpdateMailServerCategory(new MailServerCategoryDto
                        {
                            CategoryName = "Logging"
                        });

                        DataService.UpdateMailServerKeyValue(new MailServerKeyValueDto()
                        {
                            Category = "Logging",
                            MailServerKey = "File",
                            MailServerValue = getMailIniDataResponse.Logging.File
                        });
                    }
                }
            }
        }

        public GibIniDaten GibIniDaten { get; set; }
    }
}

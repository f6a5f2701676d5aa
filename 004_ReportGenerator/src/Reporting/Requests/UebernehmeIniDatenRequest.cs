/*
 * Sends the stored mail, SSL and logging settings back to the report engine for an ini file.
 * Handle reads the rows for the categories Mail, SSL and Logging, wraps them in models on the
 * payload, serializes, sends, and only logs the reply.
 */
using System.Xml.Serialization;
using ReportGenerator.Reporting.Models;
using ReportGenerator.Reporting.Responses;
using Gurock.SmartInspect;

namespace ReportGenerator.Reporting.Requests
{
    [XmlRootAttribute("Request")]
    public class UebernehmeIniDatenRequest : Request
    {
        public UebernehmeIniDatenRequest()
        {
        }

        public UebernehmeIniDatenRequest(string iniFile)
        {
            Header = new Header() { Method = "UebernehmeIniDaten" };
            UebernehmeIniDaten = new UebernehmeIniDaten
            {
                IniFile =  iniFile
            };
        }

        /// <summary>
        /// Needs the iniFile constructor, because the parameterless one leaves UebernehmeIniDaten
        /// null; Daten must also already be set.
        /// </summary>
        public void Handle()
        {
            //Die Daten aus der Datenbank einlesen und in den Request übernehmen
            var mailDtos = DataService.GetMailServerKeysValues("Mail");
            UebernehmeIniDaten.Daten.Mail = new Mail(mailDtos);

            var sslDtos = DataService.GetMailServerKeysValues("SSL");
            UebernehmeIniDaten.Daten.SSL = new SSL(sslDtos);

            var loggingDtos = DataService.GetMailServerKeysValues("Logging");
            UebernehmeIniDaten.Daten.Logging = new Logging(loggingDtos);

            // Built after the three sections are filled, so they are in the XML.
            XmlDocument = ToXmlDocument();
            var responseFile = Send();

            SiAuto.Main.LogString(Level.Debug, "ReportGenerator:UebernehmeIniDatenRequest:Response", responseFile);
        }

        public UebernehmeIniDaten UebernehmeIniDaten { get; set; }
    }
}

/*
 * Retrieves the report templates of one report type from the backend console and saves them as
 * that report type's PDF templates. The constructor resolves the set id and prepares a
 * GibAlleReportTemplate request for main files only. Handle sends it and waits for the console's
 * XML answer under ReportEngine\DataExchange\Prints, using a per-call GUID file name. It
 * deserializes a GibAlleTemplateResponse and hands its names to
 * DataService.UpdateReportTypePDFTemplates. When the console reply is not "console started" or the
 * file never shows up, the method returns and the stored templates stay as they were.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Gurock.SmartInspect;
using ReportGenerator.Configuration;
using ReportGenerator.Reporting.Models;
using ReportGenerator.Reporting.Responses;

namespace ReportGenerator.Reporting.Requests
{
    [XmlRoot("Request")]
    public class GetAlleReportTemplateRequest : Request
    {
        private int reportTypeId;
        private string setId;

        public GetAlleReportTemplateRequest()
        {
            
        }

        public GetAlleReportTemplateRequest(int reportTypeId)
        {
            this.reportTypeId = reportTypeId;
            setId = DataService.GetReportSetId(this.reportTypeId);
            Header = new Header { Method = "GibAlleReportTemplate" };
            GibAlleReportTemplate = new GibAlleReportTemplate();
            Parameter = new Parameter { Pdf = { SetId = setId, MainFilesOnly = "True" } };
        }

        /// <summary>
        /// This method handles a request of a getAlle. The method will be called for each request type and will do all necessary steps to create the request, saves it to a file and calls the console application.
        /// </summary>
        public void Handle()
        {
            
            // The GUID name ties the response file to this call only; the same name builds the
            // path polled below.
            var responseFileName = Guid.NewGuid().ToString();
            Parameter.Pdf.ReplyResponse2File = responseFileName;

            //Create the xml request
            XmlDocument = ToXmlDocument();
            if (Send().Equals("console started", StringComparison.InvariantCultureIgnoreCase))
            {
                var filePath = Path.Combine(Application.StartupPath, "ReportEngine", "DataExchange", "Prints", responseFileName + ".xml");
                SiAuto.Main.LogString(Level.Message, "ReportGenerator::GetAlleReportTemplateRequest:ResponseFilePath", filePath);
                var responseFileExists = File.Exists(filePath);
                int i = 1;
                // The loop sleeps 2 seconds per pass and runs at most five passes (i from 1 to 5).
                // That gives six existence checks and roughly 10 seconds of waiting in total.
                while (!responseFileExists && i <= 5)
                {
                    i++;
                    Thread.Sleep(2000);
                    responseFileExists = File.Exists(filePath);
                }
                if (responseFileExists)
                {
                    string responseData = ReadFile(filePath);
                    SiAuto.Main.LogString(Level.Message, "responseFile", responseData);
                    var response = (GibAlleTemplateResponse)Deserialize(responseData, typeof(GibAlleTemplateResponse));

                    // If deserialization yields null, zero is logged and the database update is
                    // skipped.
                    if (response != null)
                    {
                        SiAuto.Main.LogInt("ReportGenerator::GetAlleReportTemplateRequest:PDF templates count", response.Templates.Count);
                        foreach (string templatename in response.Templates)
                        {
                            SiAuto.Main.LogString(Level.Message, "ReportGenerator::GetAlleReportTemplateRequest:PDF template", templatename);
                        }

                        DataService.UpdateReportTypePDFTemplates(reportTypeId, response.Templates, Timeout);
                    }
                    else
                    {
                        SiAuto.Main.LogInt("ReportGenerator::GetAlleReportTemplateRequest:PDF templates count", 0);
                    }

                }
            }
        }

        public GibAlleReportTemplate GibAlleReportTemplate { get; set; }
    }
}

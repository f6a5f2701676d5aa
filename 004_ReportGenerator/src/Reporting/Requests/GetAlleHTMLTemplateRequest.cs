/*
 * Asks the backend console for the HTML templates of one report type and stores that list in the
 * database. The constructor resolves the report set id and builds a GibAlleHTMLTemplate request
 * limited to main files. Handle sends it with a unique response file name and waits for the
 * console to write that file under ReportEngine\DataExchange\Prints. It then deserializes the file
 * and passes the template names to DataService.UpdateReportTypeHTMLTemplates. If the console does
 * not start or the file does not appear in time, Handle returns without any change or error.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Gurock.SmartInspect;
using ReportGenerator.Reporting.Models;
using ReportGenerator.Reporting.Responses;

namespace ReportGenerator.Reporting.Requests
{
    [XmlRoot("Request")]
    public class GetAlleHTMLTemplateRequest : Request
    {
        private int reportTypeId;
        private string setId;

        public GetAlleHTMLTemplateRequest()
        {
            
        }

        public GetAlleHTMLTemplateRequest(int reportTypeId)
        {
            this.reportTypeId = reportTypeId;
            setId = DataService.GetReportSetId(this.reportTypeId);
            Header = new Header { Method = "GibAlleHTMLTemplate" };
            GibAlleHTMLTemplate = new GibAlleHTMLTemplate();
            Parameter = new Parameter { Pdf = { SetId = setId, MainFilesOnly = "True" } };
        }
        /// <summary>
        /// This method handles a request of a getAlleHTMLTemplates. The method will be called for each request type and will do all necessary steps to create the request, saves it to a file and calls the console application.
        /// </summary>
        public void Handle()
        {
            // A new GUID per call gives each request its own response file, so the polling below
            // cannot pick up another call's result.
            var responseFileName = Guid.NewGuid().ToString();
            Parameter.Pdf.ReplyResponse2File = responseFileName;

            //Create the xml request
            XmlDocument = ToXmlDocument();
            string pendingResponse = Send();
            if (pendingResponse.Equals("console started", StringComparison.InvariantCultureIgnoreCase))
            {
                var filePath = Path.Combine(Application.StartupPath, "ReportEngine", "DataExchange", "Prints", responseFileName + ".xml");
                SiAuto.Main.LogString(Level.Message, "ReportGenerator::GetAlleHTMLTemplateRequest:ResponseFilePath", filePath);
                var responseFileExists = File.Exists(filePath);
                int i = 1;
                // Polls for the response file: one check before the loop, then up to five more
                // after 2-second sleeps while i runs from 1 to 5. Handle therefore waits at most
                // about 10 seconds.
                while (!responseFileExists && i <= 5)
                {
                    i++;
                    Thread.Sleep(2000);
                    responseFileExists = File.Exists(filePath);
                }
                if (responseFileExists)
                {
                    string responseData = ReadFile(filePath);
                    SiAuto.Main.LogString(Level.Message, "ReportGenerator::GetAlleHTMLTemplateRequest:ResponseFile", responseData);
                    // A null deserialization result is only logged as zero templates and leaves
                    // the stored list unchanged.
                    var response = (GibAlleTemplateResponse)Deserialize(responseData, typeof(GibAlleTemplateResponse));
                    
                    if (response != null)
                    {
                        SiAuto.Main.LogInt("ReportGenerator::GetAlleHTMLTemplateRequest:HTML templates count", response.Templates.Count);
                        foreach (string templatename in response.Templates)
                        {
                            SiAuto.Main.LogString(Level.Message, "ReportGenerator::GetAlleHTMLTemplateRequest:HTML template", templatename);
                        }

                        // The deserialized names replace the report type's HTML template list
                        // through DataService, using this request's Timeout.
                        DataService.UpdateReportTypeHTMLTemplates(reportTypeId, response.Templates, Timeout);
                    }
                    else
                    {
                        SiAuto.Main.LogInt("ReportGenerator::GetAlleHTMLTemplateRequest:HTML templates count", 0);
                    }
                    
                }
            }
        }

        public GibAlleHTMLTemplate GibAlleHTMLTemplate { get; set; }
    }
}

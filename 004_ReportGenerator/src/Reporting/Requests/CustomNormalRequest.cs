/*
 * Builds a report request for a stored task, runs the report's own SQL, and hands the result to a
 * backend as an XML request with a CSV copy. The constructor loads the task and its report
 * configuration through DataService and fills the GibBasisBerechnung and Parameter.Pdf settings
 * that feed the request document. Handle must run after that constructor and returns
 * INVALID_PARAMS if either lookup failed. It then fetches the rows, splices them into the XML
 * document, saves the CSV, optionally attaches it, sends the request, and writes one history entry
 * whether the run succeeds, finds no data or throws.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using Gurock.SmartInspect;
using ReportGenerator.Reporting.Models;

namespace ReportGenerator.Reporting.Requests
{
    [XmlRoot("Request")]
    public class CustomNormalRequest : Request
    {
        /// <summary>
        /// Used by Handle for the data fetch and the history entries; it stays 0 when the
        /// parameterless constructor is used.
        /// </summary>
        private readonly int taskId;

        /// <summary>
        /// XmlSerializer requires a public parameterless constructor; an instance made this way
        /// loads no task or report here.
        /// </summary>
        public CustomNormalRequest()
        {
        }

        /// <summary>
        /// UrlParameters is assigned before the subject is built because the subject replacement
        /// below reads that property. If the task or report is missing, only a log line is written
        /// and the Pdf parameters stay untouched, which Handle later turns into INVALID_PARAMS.
        /// </summary>
        public CustomNormalRequest(int taskId, DateTime seedDate, string userName, string urlParameters, int timeout) : base(true)
        {
            this.seedDate = seedDate;
            this.taskId = taskId;

            UserName = userName;
            UrlParameters = urlParameters;

            Task = DataService.GetTask(taskId, timeout, "");

            Timeout = timeout;

            if (Task != null)
            {
                SiAuto.Main.LogObject(Level.Verbose, "ReportGenerator::CustomNormalRequest:Task found", Task);

                Report = DataService.GetReportConfig(Task.ReportConfig_ID);

                SiAuto.Main.LogObject(Level.Verbose, "ReportGenerator::CustomNormalRequest:Report found", Report);

                if (Report != null)
                {
                    // holt den Namen der Auswertung
                    GibBasisBerechnung.Reportname = Report.ReportName;

                    // holt den der Task aus der Datenbank
                    GibBasisBerechnung.Taskname = Task.Name;

                    // holt aus der Datenbank Information ob auch Charts verschickt werden sollten
                    GibBasisBerechnung.NoCharts = !Task.WithCharts;

                    //Report Typ (Attribute)
                    GibBasisBerechnung.Reporttyp = DataService.GetReportTypeName(Report.ReportConfig_ID);

                    // The PDF set id is looked up by report type, while the report type name above
                    // is looked up by report config id.
                    Parameter.Pdf.SetId = DataService.GetReportSetId(Report.ReportType_ID);

                    Parameter.Pdf.Template = Task.PDFTemplate;

                    // The PDF reply is enabled only when the EmailAttachments setting contains pdf
                    // in any letter case and the task names a PDF template; otherwise ReplyPdf
                    // keeps whatever value it already had.
                    if (Configuration.Configurator.Get("EmailAttachments", "").ToLower().Contains("pdf") && !string.IsNullOrEmpty(Task.PDFTemplate))
                    {
                        // J is the value Handle tests, ignoring case, to decide whether a PDF file
                        // name is recorded.
                        Parameter.Pdf.ReplyPdf = "J";
                        Parameter.Pdf.ReplyPDFName = Report.ReportName;
                        Parameter.Pdf.ReplyProtectedPDF = Task.PDFPassword;
                    }

                    // setzt den Betreff neu
                    Parameter.Pdf.ReplyEMailSubject += ReplaceSpecialParams(new Query { Description = Task.TaskEmailSubject }, seedDate, UrlParameters);

                    // wenn es Emailadressen in der DB vorhanden, wird die übernehmen, andernfalls bleiben die bisherigen.
                    Parameter.Pdf.Reply2EMail = string.IsNullOrEmpty(Task.TaskEmails) ? Parameter.Pdf.Reply2EMail : Task.TaskEmails;

                    // Culture becomes the ISO code of the task's language; Handle looks the same
                    // code up again for the history entry.
                    Parameter.Pdf.Culture = DataService.GetLanguageIsoCode(Task.Language_ID);
                }
                else
                {
                    SiAuto.Main.LogMessage("ReportGenerator::CustomNormalRequest:Report ({0}) does not exist in DB.", Task.ReportConfig_ID);
                }
            }
            else
            {
                SiAuto.Main.LogMessage("ReportGenerator::CustomNormalRequest:Task ({0}) does not exist in DB.", this.taskId);
            }
        }

        /// <summary>
        /// Returns OK after a successful send, INVALID_PARAMS when the constructor found no task or
        /// report, CONSOLE_FAILED when the backend reply is not console started, TIME_OUT for a
        /// SqlException numbered -2, and UNKNOWN_ERROR for any other exception. When the query
        /// returns no data the result stays OK and only the history entry records Fail.
        /// </summary>
        public ErrorCode Handle()
        {
            ErrorCode result = ErrorCode.OK;

            if (Task == null || Report == null)
                return ErrorCode.INVALID_PARAMS;

            SiAuto.Main.LogObject(Level.Verbose, "ReportGenerator::CustomNormalRequest:Handle:Handle request", this);


            // Only the user name System, in any letter case, counts as an automatic run.
            string executionTyp = UserName.Equals("System", StringComparison.InvariantCultureIgnoreCase) ? "Automatic" : "Manual";
            string executionDateTime = DateTime.Now.ToString(Culture);
            // Stays empty in the history entry unless the request XML was serialized before the
            // outcome was known.
            string mailParameter = string.Empty;

            //Sprache holen
            string language = DataService.GetLanguageIsoCode(Task.Language_ID);

            // A custom report has no date window, so all three period fields carry the fixed
            // marker custom into the log and the history.
            string range = "custom";
            string lastDay = "custom";
            string firstDay = "custom";

            SiAuto.Main.LogString(Level.Verbose, "ReportGenerator::CustomNormalRequest:Handle:FirstDay", firstDay);
            SiAuto.Main.LogString(Level.Verbose, "ReportGenerator::CustomNormalRequest:Handle:LastDay", lastDay);
            SiAuto.Main.LogString(Level.Verbose, "ReportGenerator::CustomNormalRequest:Handle:Range", range);

            SiAuto.Main.LogObject(Level.Verbose, "ReportGenerator::CustomNormalRequest:Handle:Executing report", Report);

            string status;
            string response;

            try
            {
                // The report's CustomQuery is run as the SQL, with task id, seed date and URL
                // parameters passed alongside; a null result takes the no-data branch.
                var data = GetData(new Query { SQL = Report.CustomQuery }, Report.ReportConfig_ID, Report.ReportType_ID, taskId, seedDate, UrlParameters, Timeout);
                if (data != null)
                {
                    SiAuto.Main.LogMessage("ReportGenerator::CustomNormalRequest:Handle:Creating XML request");

                    // The task's file name prefix goes through the same placeholder replacement as
                    // the mail subject.
                    var fileNamePrefix = ReplaceSpecialParams(new Query { Description = Task.CustomNamePrefix }, seedDate, UrlParameters);

                    XmlDocument = ToXmlDocument();

                    using (var ms = new MemoryStream())
                    {
                        //Convert Dataset to XML an append to XMLRequest
                        data.WriteXml(ms, System.Data.XmlWriteMode.IgnoreSchema);
                        // The first Liste element found below a Zeilen element is replaced by the
                        // dataset XML, written without schema and decoded with the request's
                        // Encoding; if no such element exists the call throws a
                        // NullReferenceException and Handle returns UNKNOWN_ERROR.
                        XmlDocument.XPathSelectElement("//Zeilen//Liste").ReplaceWith(XElement.Parse(Encoding.GetString(ms.ToArray())));

                        //Build .csv file content
                        string csv = ToCsvString();

                        //Save to filesystem
                        string xmlFile = BuildFileName(".csv", fileNamePrefix, true, TargetFolder.Reports);
                        // The CSV is saved under the Reports folder whether or not it is later
                        // attached to the mail.
                        SaveFile(csv, xmlFile);

                        // Only the PDF path is recorded here; this method does not write the PDF
                        // itself.
                        if (Parameter.Pdf.ReplyPdf.Equals("J", StringComparison.InvariantCultureIgnoreCase))
                        {
                            //Add protected .pdf filename to reply file 2.
                            string pdfFile = BuildFileName(".pdf", fileNamePrefix, true, TargetFolder.Reports);
                            Parameter.Pdf.ReplyPDF2File = pdfFile;
                        }

                    // The attachment is the Base64 form of the CSV in the request's Encoding,
                    // computed even when the csv check below fails.
                    string attachment = Convert.ToBase64String(Encoding.GetBytes(csv));
                        // Unlike the pdf check in the constructor, this check matches csv
                        // case-sensitively.
                        if (Configuration.Configurator.Get("EmailAttachments", "").Contains("csv"))
                        {
                            var dateiName = Report.ReportName + ".csv";

                    var datei = new Datei
                        {
                        DateiName = dateiName,
                        Daten = attachment
                            };

                        // The attachment is named after the report alone, not after the saved file
                        // with its prefix.
                        GibBasisBerechnung.EmailDateien.Liste.Add(datei);
                        }

                        // The document is rebuilt after the CSV attachment and the PDF file name
                        // have been set, and the rows are inserted into it again.
                        XmlDocument = ToXmlDocument();
                        // Reuses the bytes already in the stream, so the dataset is not serialized
                        // a second time.
                        XmlDocument.XPathSelectElement("//Zeilen//Liste").ReplaceWith(XElement.Parse(Encoding.GetString(ms.ToArray())));

                    // This serialized request is what the history entry stores as the mail
                    // parameter.
                    mailParameter = ToXmlString();

                        response = Send();

                        // The backend signals acceptance only through the text console started,
                        // compared ignoring case; any other reply counts as a failure.
                        if (response.Equals("console started", StringComparison.InvariantCultureIgnoreCase))
                        {
                            SiAuto.Main.LogMessage("ReportGenerator::CustomNormalRequest:Handle:Request has been sent to backend successfully. Response: {0}", response);
                            status = "Success";
                        }
                        else
                        {
                            SiAuto.Main.LogMessage("ReportGenerator::CustomNormalRequest:Handle:Something went wrong while sending request to backend. Response: {0}", response);
                            status = "Fail";
                            result = ErrorCode.CONSOLE_FAILED;
                        }
                    }
                    RegisterHistoryEntry(taskId, "Normal", firstDay, lastDay, range, language, mailParameter, executionDateTime, executionTyp, UserName, status, response, Timeout);
                }
                else
                {
                    SiAuto.Main.LogMessage("ReportGenerator::CustomNormalRequest:Handle:There is no data to generate a report for");
                    status = "Fail";
                    response = "No data";
                    RegisterHistoryEntry(taskId, "Normal", firstDay, lastDay, range, language, mailParameter, executionDateTime, executionTyp, UserName, status, response, Timeout);
                }
            }
            catch (Exception ex)
            {
                SiAuto.Main.LogException("ReportGenerator::CustomNormalRequest:Handle", ex);

                string errorMessage = "Error: " + ex.Message;

                status = "Fail";
                response = errorMessage;
                // The history is written before the result code is chosen; mailParameter holds the
                // request XML only if the failure came after serialization.
                RegisterHistoryEntry(taskId, "Normal", firstDay, lastDay, range, language, mailParameter, executionDateTime, executionTyp, UserName, status, response, Timeout);
                result = ErrorCode.UNKNOWN_ERROR;
                SqlException e = ex as SqlException;
                // A SqlException with Number -2 is reported as TIME_OUT instead of UNKNOWN_ERROR.
                if (e != null && e.Number == -2)
                {
                    result = ErrorCode.TIME_OUT;
                } 
            }

            return result;
        }
    }
}

/*
 * Builds and sends a data-protection report request for one task. The constructor loads the task
 * and its report configuration through DataService and copies their settings into
 * GibBasisBerechnung and Parameter.Pdf. Handle then fetches the rows, saves a CSV file, may add
 * the CSV as a base64 mail attachment, serializes the request to XML and sends it. Handle depends
 * on the constructor having found both Task and Report; if either is null it returns
 * INVALID_PARAMS and writes no history entry. Every other path through Handle, including an
 * exception, records a history entry before returning an ErrorCode.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml.Serialization;
using Gurock.SmartInspect;
using ReportGenerator.Configuration;
using ReportGenerator.ModelsAndContracts.Dtos;
using Configurator = ReportGenerator.Configuration.Configurator;

namespace ReportGenerator.Reporting.Requests
{
    /// <summary>
    /// XmlSerializer writes this type with the root element name Request rather than the class
    /// name.
    /// </summary>
    [XmlRoot("Request")]
    public class CustomerDataRequest : Request
    {
        /// <summary>
        /// Set only by the parameterized constructor. Handle passes it both to
        /// FunctionService.DataProtection and to every RegisterHistoryEntry call.
        /// </summary>
        private readonly int taskId;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the type; nothing is
        /// assigned here.
        /// </summary>
        public CustomerDataRequest()
        {
        }

        /// <summary>
        /// Loads the task with the given timeout. Only when both the task and its report
        /// configuration exist does it copy names, the chart flag, PDF settings, mail subject,
        /// recipients and culture. A missing task or report is only logged, which leaves Task or
        /// Report null for Handle to reject.
        /// </summary>
        public CustomerDataRequest(int taskId, DateTime seedDate, string userName, string urlParameters,
            int timeout)
            : base(true)
        {
            this.seedDate = seedDate;
            this.taskId = taskId;
            UserName = userName;
            UrlParameters = urlParameters;
            // The timeout argument is passed directly because the Timeout property is assigned
            // only afterwards.
            Task = DataService.GetTask(taskId, timeout);
            Timeout = timeout;
            reportTypeCode = ReportTypeCode.DataProtection;

            if (Task != null)
            {
                SiAuto.Main.LogObject(Level.Message, "ReportGenerator::CustomerDataRequest:Task found", Task);
                Report = DataService.GetReportConfig(Task.ReportConfig_ID);

                SiAuto.Main.LogObject(Level.Message, "ReportGenerator::CustomerDataRequest:Report found", Report);

                if (Report != null)
                {
                    GibBasisBerechnung.Reportname = Report.ReportName;
                    GibBasisBerechnung.Taskname = Task.Name;
                    GibBasisBerechnung.NoCharts = !Task.WithCharts;
                    GibBasisBerechnung.Reporttyp = DataService.GetReportTypeName(Report.ReportConfig_ID);

                    Parameter.Pdf.SetId = DataService.GetReportSetId(Report.ReportType_ID);
                    Parameter.Pdf.Template = Task.PDFTemplate;
                    // PDF output is turned on only when the EmailAttachments setting contains
                    // "pdf" in any letter case and the task has a template. For example, "CSV;PDF"
                    // with a template set enables it, while the default "" never does.
                    if (
                        Configurator.Get("EmailAttachments","")
                            .ToLower()
                            .Contains("pdf") && !string.IsNullOrEmpty(Task.PDFTemplate))
                    {
                        Parameter.Pdf.ReplyPdf = "J";
                        Parameter.Pdf.ReplyPDFName = Report.ReportName;
                        Parameter.Pdf.ReplyProtectedPDF = Task.PDFPassword;
                    }
                    // The expanded task subject is appended with += to any subject Parameter.Pdf
                    // already holds; it does not replace it.
                    Parameter.Pdf.ReplyEMailSubject += ReplaceSpecialParams(
                        new Query {Description = Task.TaskEmailSubject}, this.seedDate, UrlParameters);
                    // Task recipients replace Reply2EMail only when they are non-empty; otherwise
                    // the current value stays.
                    Parameter.Pdf.Reply2EMail = string.IsNullOrEmpty(Task.TaskEmails)
                        ? Parameter.Pdf.Reply2EMail
                        : Task.TaskEmails;
                    Parameter.Pdf.Culture = DataService.GetLanguageIsoCode(Task.Language_ID);
                }
                else
                {
                    SiAuto.Main.LogMessage(
                        "ReportGenerator::CustomerDataRequest:Report ({0}) does not exist in DB."
                        , Task.ReportConfig_ID);
                }
            }
            else
            {
                SiAuto.Main.LogMessage(
                    "ReportGenerator::CustomerDataRequest:Task ({0}) does not exist in DB."
                    , this.taskId);
            }
        }

        public ErrorCode Handle()
        {
            var errorCode = ErrorCode.OK;

            if (Task == null || Report == null)
            {
                return ErrorCode.INVALID_PARAMS;
            }

            SiAuto.Main.LogObject(Level.Message, "ReportGenerator::CustomerDataRequest:Handle:Handle request", this);


            // The user name System, in any case, is recorded as Automatic and every other name as
            // Manual. UserName must be non-null because this runs outside the try block.
            var gernerationMode = UserName.Equals("System", StringComparison.InvariantCultureIgnoreCase)
                ? "Automatic"
                : "Manual";

            // This timestamp and the three fields below are set before the try, so each history
            // entry in every branch can use them.
            var generationDateTime = DateTime.Now.ToString(Culture);
            var requestXmlString = string.Empty;
            var languageIsoCode = DataService.GetLanguageIsoCode(Task.Language_ID);

            // This request has no date range, so the history fields for range and days all hold
            // the fixed text custom.
            var range = "custom";
            var lastDay = "custom";
            var firstDay = "custom";

            SiAuto.Main.LogString(Level.Message, "ReportGenerator::CustomerDataRequest:Handle:FirstDay", firstDay);
            SiAuto.Main.LogString(Level.Message, "ReportGenerator::CustomerDataRequest:Handle:LastDay", lastDay);
            SiAuto.Main.LogString(Level.Message, "ReportGenerator::CustomerDataRequest:Handle:Range", range);

            SiAuto.Main.LogObject(Level.Message, "ReportGenerator::CustomerDataRequest:Handle:Executing report",
                Report);

            try
            {
                // A null result leads to the Fail / No data entry. An empty list is not null, so
                // it still goes through the full generation path.
                List<ColumnDto> columns = FunctionService.DataProtection(taskId, Timeout);

                if (columns != null)
                {
                    SiAuto.Main.LogMessage(
                        "ReportGenerator::CustomerDataRequest:Handle:Creating XML request");
                    var prefix = ReplaceSpecialParams(
                        new Query {Description = Task.CustomNamePrefix}, seedDate, UrlParameters);


                    // XmlDocument is rebuilt after the rows are added and again after the
                    // attachments are added, so each rebuild reflects GibBasisBerechnung at that
                    // point.
                    XmlDocument = ToXmlDocument();
                    GibBasisBerechnung.Zeilen.Liste.AddRange(AutoMapper.Mapper.Map<List<ColumnDto>, List<Models.Zeile>>(columns));

                    SiAuto.Main.LogMessage(
                        "ReportGenerator::CustomerDataRequest:Handle:Creating XML request");
                    XmlDocument = ToXmlDocument();

                    // The CSV is saved to the Reports folder before anything is sent, so the file
                    // exists even if sending fails later.
                    var csv = ToCsvString();
                    var csvFileName = BuildFileName(".csv", prefix, true, TargetFolder.Reports);

                    SaveFile(csv, csvFileName);

                    // The constructor sets ReplyPdf to "J" when PDF output is enabled. In that
                    // case the PDF target path is built with the same prefix and folder as the
                    // CSV.
                    if (Parameter.Pdf.ReplyPdf.Equals("J", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var pdfFileName = BuildFileName(".pdf", prefix, true, TargetFolder.Reports);

                        Parameter.Pdf.ReplyPDF2File = pdfFileName;
                    }

                    var csvString = Convert.ToBase64String(Encoding.GetBytes(csv));

                    // Unlike the pdf check in the constructor, this check is case-sensitive: a
                    // setting containing only "CSV" adds no attachment.
                    if (Configurator.Get("EmailAttachments","").Contains("csv"))
                    {
                        // The attachment is named after the report name, not the prefixed file
                        // name used on disk.
                        var fileName = Report.ReportName + ".csv";
                        var file = new Models.Datei
                        {
                            DateiName = fileName,
                            Daten = csvString
                        };

                        GibBasisBerechnung.EmailDateien.Liste.Add(file);
                    }

                    XmlDocument = ToXmlDocument();
                    requestXmlString = ToXmlString();
                    var sendResponse = Send();

                    String status;
                    // Only the response console started, compared ignoring case, counts as
                    // success. Any other text is recorded as Fail, is stored as the status info,
                    // and yields CONSOLE_FAILED.
                    if (sendResponse.Equals("console started", StringComparison.InvariantCultureIgnoreCase))
                    {
                        SiAuto.Main.LogMessage(
                            "ReportGenerator::CustomerDataRequest:Handle:Request has been sent to backend successfully. Response: {0}"
                            , sendResponse);
                        status = "Success";
                    }
                    else
                    {
                        SiAuto.Main.LogMessage(
                            "ReportGenerator::CustomerDataRequest:Handle:Something went wrong while sending request to backend. Response: {0}"
                            , sendResponse);
                        status = "Fail";

                        errorCode = ErrorCode.CONSOLE_FAILED;
                    }
                    RegisterHistoryEntry(taskId, "CustomerDataRequest", firstDay, lastDay, range, languageIsoCode,
                        requestXmlString, generationDateTime, gernerationMode, UserName, status, sendResponse, Timeout);
                }
                else
                {
                    SiAuto.Main.LogMessage(
                        "ReportGenerator::CustomerDataRequest:Handle:There is no data to generate a report for");

                    const string status = "Fail";
                    const string statusInfo = "No data";

                    RegisterHistoryEntry(taskId, "CustomerDataRequest", firstDay, lastDay, range, languageIsoCode,
                        requestXmlString, generationDateTime, gernerationMode, UserName, status, statusInfo, Timeout);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the try block is recorded as a Fail entry carrying its message,
                // including one thrown by RegisterHistoryEntry itself. requestXmlString stays
                // empty unless the failure came after serialization.
                SiAuto.Main.LogException("ReportGenerator::CustomerDataRequest:Handle", ex);

                var errorInfo = "Error: " + ex.Message;
                const string status = "Fail";

                RegisterHistoryEntry(taskId, "CustomerDataRequest", firstDay, lastDay, range, languageIsoCode,
                    requestXmlString, generationDateTime, gernerationMode, UserName, status, errorInfo, Timeout);

                errorCode = ErrorCode.UNKNOWN_ERROR;

                // SqlClient reports a command timeout as error number -2, so that case returns
                // TIME_OUT instead of UNKNOWN_ERROR.
                var sqlException = ex as SqlException;
                if (sqlException != null && sqlException.Number == -2)
                {
                    errorCode = ErrorCode.TIME_OUT;
                }
            }
            return errorCode;
        }
    }
}

/*
 * Prepares and sends a report request for one task, recorded in history as RetentionPeriodRequest,
 * using the same DataProtection report type and FunctionService.DataProtection data source. The
 * constructor resolves the task and report configuration and fills GibBasisBerechnung and
 * Parameter.Pdf. Handle turns the returned rows into a saved CSV file, an optional base64 CSV
 * attachment and a serialized XML request, sends it, and maps the outcome to an ErrorCode. If the
 * constructor did not find both Task and Report, Handle returns INVALID_PARAMS at once. Every
 * later path, including an exception, logs a history entry.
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
    /// XmlSerializer uses the element name Request as the root for this class.
    /// </summary>
    [XmlRoot("Request")]
    public class RetentionPeriodRequest : Request
    {
        /// <summary>
        /// Assigned only in the parameterized constructor. Handle uses it to fetch the rows and to
        /// key every history entry.
        /// </summary>
        private int taskId;

        /// <summary>
        /// Public parameterless constructor, required for XmlSerializer to create instances; it
        /// assigns nothing.
        /// </summary>
        public RetentionPeriodRequest()
        {
        }

        /// <summary>
        /// Looks up the task with the supplied timeout, then its report configuration. Request
        /// fields are copied only when both exist. Otherwise the miss is logged, and the null Task
        /// or Report later makes Handle return INVALID_PARAMS.
        /// </summary>
        public RetentionPeriodRequest(int taskId, DateTime seedDate, string userName, string urlParameters,
            int timeout)
            : base(true)
        {
            this.seedDate = seedDate;
            this.taskId = taskId;
            UserName = userName;
            UrlParameters = urlParameters;
            // The parameter is used here because Timeout is assigned only after this lookup.
            Task = DataService.GetTask(taskId, timeout);
            Timeout = timeout;
            reportTypeCode = ReportTypeCode.DataProtection;

            if (Task != null)
            {
                SiAuto.Main.LogObject(Level.Message, "ReportGenerator::RetentionPeriodRequest:Task found", Task);
                Report = DataService.GetReportConfig(Task.ReportConfig_ID);

                SiAuto.Main.LogObject(Level.Message, "ReportGenerator::RetentionPeriodRequest:Report found", Report);

                if (Report != null)
                {
                    GibBasisBerechnung.Reportname = Report.ReportName;
                    GibBasisBerechnung.Taskname = Task.Name;
                    GibBasisBerechnung.NoCharts = !Task.WithCharts;
                    GibBasisBerechnung.Reporttyp = DataService.GetReportTypeName(Report.ReportConfig_ID);

                    Parameter.Pdf.SetId = DataService.GetReportSetId(Report.ReportType_ID);
                    Parameter.Pdf.Template = Task.PDFTemplate;
                    // The case-insensitive "pdf" test plus a non-empty PDFTemplate decide PDF
                    // output. A setting of "Pdf" with a template enables it; a setting of "csv"
                    // does not.
                    if (
                        Configurator.Get("EmailAttachments","")
                            .ToLower()
                            .Contains("pdf") && !string.IsNullOrEmpty(Task.PDFTemplate))
                    {
                        Parameter.Pdf.ReplyPdf = "J";
                        Parameter.Pdf.ReplyPDFName = Report.ReportName;
                        Parameter.Pdf.ReplyProtectedPDF = Task.PDFPassword;
                    }
                    // The expanded subject is appended to the existing ReplyEMailSubject value
                    // rather than assigned.
                    Parameter.Pdf.ReplyEMailSubject += ReplaceSpecialParams(
                        new Query {Description = Task.TaskEmailSubject}, this.seedDate, UrlParameters);
                    // An empty or null TaskEmails keeps the current Reply2EMail; otherwise the
                    // task list replaces it.
                    Parameter.Pdf.Reply2EMail = string.IsNullOrEmpty(Task.TaskEmails)
                        ? Parameter.Pdf.Reply2EMail
                        : Task.TaskEmails;
                    Parameter.Pdf.Culture = DataService.GetLanguageIsoCode(Task.Language_ID);
                }
                else
                {
                    SiAuto.Main.LogMessage(
                        "ReportGenerator::RetentionPeriodRequest:Report ({0}) does not exist in DB."
                        , Task.ReportConfig_ID);
                }
            }
            else
            {
                SiAuto.Main.LogMessage(
                    "ReportGenerator::RetentionPeriodRequest:Task ({0}) does not exist in DB."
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

            SiAuto.Main.LogObject(Level.Message, "ReportGenerator::RetentionPeriodRequest:Handle:Handle request", this);


            // A UserName equal to System, ignoring case, marks the run Automatic; any other marks
            // it Manual. A null UserName throws here, before the try block.
            var gernerationMode = UserName.Equals("System", StringComparison.InvariantCultureIgnoreCase)
                ? "Automatic"
                : "Manual";

            // These values are fixed before the try so every history branch, including the catch,
            // can use them.
            var generationDateTime = DateTime.Now.ToString(Culture);
            var requestXmlString = string.Empty;
            var languageIsoCode = DataService.GetLanguageIsoCode(Task.Language_ID);

            // No date range applies, so range, first day and last day are all recorded as custom.
            var range = "custom";
            var lastDay = "custom";
            var firstDay = "custom";

            SiAuto.Main.LogString(Level.Message, "ReportGenerator::RetentionPeriodRequest:Handle:FirstDay", firstDay);
            SiAuto.Main.LogString(Level.Message, "ReportGenerator::RetentionPeriodRequest:Handle:LastDay", lastDay);
            SiAuto.Main.LogString(Level.Message, "ReportGenerator::RetentionPeriodRequest:Handle:Range", range);

            SiAuto.Main.LogObject(Level.Message, "ReportGenerator::RetentionPeriodRequest:Handle:Executing report",
                Report);

            try
            {
                // Null means there is no data and leads to a Fail / No data entry. An empty list
                // still produces a CSV and a send.
                List<ColumnDto> columns = FunctionService.DataProtection(taskId, Timeout);

                if (columns != null)
                {
                    SiAuto.Main.LogMessage(
                        "ReportGenerator::RetentionPeriodRequest:Handle:Creating XML request");
                    var prefix = ReplaceSpecialParams(
                        new Query {Description = Task.CustomNamePrefix}, seedDate, UrlParameters);


                    // XmlDocument is rebuilt after the rows are mapped in and again before
                    // serialization, so each rebuild matches the current GibBasisBerechnung.
                    XmlDocument = ToXmlDocument();
                    // Each ColumnDto is mapped by AutoMapper to a Models.Zeile and appended to the
                    // existing row list.
                    GibBasisBerechnung.Zeilen.Liste.AddRange(AutoMapper.Mapper.Map<List<ColumnDto>, List<Models.Zeile>>(columns));

                    SiAuto.Main.LogMessage(
                        "ReportGenerator::RetentionPeriodRequest:Handle:Creating XML request");
                    XmlDocument = ToXmlDocument();

                    // The CSV is written to the Reports folder before sending, so it remains on
                    // disk even if the send fails.
                    var csv = ToCsvString();
                    var csvFileName = BuildFileName(".csv", prefix, true, TargetFolder.Reports);

                    SaveFile(csv, csvFileName);

                    // "J" is set by the constructor when PDF output is enabled. The PDF target
                    // then uses the same prefix and folder as the CSV.
                    if (Parameter.Pdf.ReplyPdf.Equals("J", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var pdfFileName = BuildFileName(".pdf", prefix, true, TargetFolder.Reports);

                        Parameter.Pdf.ReplyPDF2File = pdfFileName;
                    }

                    // The CSV text is turned into bytes with the class's Encoding and then base64,
                    // which is the form stored in Daten.
                    var csvString = Convert.ToBase64String(Encoding.GetBytes(csv));

                    // This test is case-sensitive, unlike the pdf test in the constructor: only a
                    // lower-case "csv" in the setting adds the attachment.
                    if (Configurator.Get("EmailAttachments","").Contains("csv"))
                    {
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
                    // Success requires the response console started, ignoring case. Any other
                    // response is logged, stored as status info with Fail, and turns the result
                    // into CONSOLE_FAILED.
                    if (sendResponse.Equals("console started", StringComparison.InvariantCultureIgnoreCase))
                    {
                        SiAuto.Main.LogMessage(
                            "ReportGenerator::RetentionPeriodRequest:Handle:Request has been sent to backend successfully. Response: {0}"
                            , sendResponse);
                        status = "Success";
                    }
                    else
                    {
                        SiAuto.Main.LogMessage(
                            "ReportGenerator::RetentionPeriodRequest:Handle:Something went wrong while sending request to backend. Response: {0}"
                            , sendResponse);
                        status = "Fail";

                        errorCode = ErrorCode.CONSOLE_FAILED;
                    }
                    RegisterHistoryEntry(taskId, "RetentionPeriodRequest", firstDay, lastDay, range, languageIsoCode,
                        requestXmlString, generationDateTime, gernerationMode, UserName, status, sendResponse, Timeout);
                }
                else
                {
                    SiAuto.Main.LogMessage(
                        "ReportGenerator::RetentionPeriodRequest:Handle:There is no data to generate a report for");

                    const string status = "Fail";
                    const string statusInfo = "No data";

                    RegisterHistoryEntry(taskId, "RetentionPeriodRequest", firstDay, lastDay, range, languageIsoCode,
                        requestXmlString, generationDateTime, gernerationMode, UserName, status, statusInfo, Timeout);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the try block lands here and is recorded once more as Fail
                // with its message. requestXmlString is still empty unless serialization had
                // already finished.
                SiAuto.Main.LogException("ReportGenerator::RetentionPeriodRequest:Handle", ex);

                var errorInfo = "Error: " + ex.Message;
                const string status = "Fail";

                RegisterHistoryEntry(taskId, "RetentionPeriodRequest", firstDay, lastDay, range, languageIsoCode,
                    requestXmlString, generationDateTime, gernerationMode, UserName, status, errorInfo, Timeout);

                errorCode = ErrorCode.UNKNOWN_ERROR;

                // A SqlException with number -2 is how SqlClient signals a command timeout, which
                // maps to TIME_OUT; every other exception stays UNKNOWN_ERROR.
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

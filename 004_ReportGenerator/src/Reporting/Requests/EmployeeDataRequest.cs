/*
 * Builds and sends an employee-data request for one stored task. The constructor loads the task
 * and report configuration, marks the request type as EmployeeData and prepares e-mail, culture
 * and optional PDF settings. Handle fetches rows through FunctionService.DataProtection, maps them
 * into the request model, saves a CSV copy and passes the request to the backend console. A failed
 * task or report lookup leaves Task or Report null, and Handle then returns INVALID_PARAMS. Every
 * result of Handle past that check, including exceptions, is written to the request history.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using AutoMapper;
using Gurock.SmartInspect;
using ReportGenerator.Configuration;
using ReportGenerator.ModelsAndContracts.Dtos;
using ReportGenerator.Reporting.Models;
using ReportGenerator.Reporting.Responses;

namespace ReportGenerator.Reporting.Requests
{
    [XmlRoot("Request")]
    public class EmployeeDataRequest : Request
    {
        /// <summary>
        /// Set only by the full constructor; the serialization constructor leaves it at 0.
        /// </summary>
        private readonly int taskId;

        /// <summary>
        /// Parameterless class constructor for serialization reasons.
        /// </summary>
        public EmployeeDataRequest()
        {
            
        }

        /// <summary>
        /// This is the class' constructor which constructs a new instance of type EmployeeDataRequest.
        /// </summary>
        /// <param name="taskId">The ID of the task that the request belongs to</param>
        /// <param name="seedDate">The seed date that may be used for default filenames and other replacing objects in the report config</param>
        /// <param name="userName">The name of the user that requested to create this report manually. This value is ignored in case the report was requested automatically</param>
        /// <param name="urlParameters">Additional parameters to control the report</param>
        /// <param name="timeout">The timeout in seconds</param>
        public EmployeeDataRequest(int taskId, DateTime seedDate, string userName, string urlParameters, int timeout)
            : base(true)
        {
            this.seedDate = seedDate;
            this.taskId = taskId;
            UserName = userName;
            UrlParameters = urlParameters;
            Task = DataService.GetTask(taskId, timeout, "");
            Timeout = timeout;
            // Set regardless of whether the task and report lookups below succeed.
            reportTypeCode = ReportTypeCode.EmployeeData;
            if (Task != null)
            {
                SiAuto.Main.LogString(Level.Message, "ReportGenerator::EmployeeDataRequest:Task found", Task.Name);
                Report = DataService.GetReportConfig(Task.ReportConfig_ID);
                SiAuto.Main.LogObject(Level.Message, "ReportGenerator::EmployeeDataRequest:Report found", Report);
                if (Report != null)
                {
                    GibBasisBerechnung.Reportname = Report.ReportName;
                    GibBasisBerechnung.Taskname = Task.Name;
                    GibBasisBerechnung.NoCharts = !Task.WithCharts;
                    GibBasisBerechnung.Reporttyp = DataService.GetReportTypeName(Report.ReportConfig_ID);
                    Parameter.Pdf.SetId = DataService.GetReportSetId(Report.ReportType_ID);
                    Parameter.Pdf.Template = Task.PDFTemplate;
                    // A PDF reply is requested only when the EmailAttachments setting mentions pdf
                    // in any letter case and the task has a PDF template. Otherwise ReplyPdf keeps
                    // its default and Handle adds no PDF path.
                    if (Configurator.Get("EmailAttachments", "").ToLower().Contains("pdf"))
                    {
                        if (!string.IsNullOrEmpty(Task.PDFTemplate))
                        {
                            Parameter.Pdf.ReplyPdf = "J";
                            Parameter.Pdf.ReplyPDFName = Report.ReportName;
                            Parameter.Pdf.ReplyProtectedPDF = Task.PDFPassword;
                        }
                    }
                    // The resolved task subject is added to the end of the existing subject text.
                    Parameter.Pdf.ReplyEMailSubject += ReplaceSpecialParams(new Query { Description = Task.TaskEmailSubject }, this.seedDate, UrlParameters);
                    // Task addresses replace the default recipient only when the task defines any.
                    Parameter.Pdf.Reply2EMail = string.IsNullOrEmpty(Task.TaskEmails) ? Parameter.Pdf.Reply2EMail : Task.TaskEmails;
                    Parameter.Pdf.Culture = DataService.GetLanguageIsoCode(Task.Language_ID);
                }
                else
                {
                    SiAuto.Main.LogMessage("ReportGenerator::EmployeeDataRequest:Report ({0}) does not exist in DB.", Task.ReportConfig_ID);
                }
            }
            else
            {
                SiAuto.Main.LogMessage("ReportGenerator::EmployeeDataRequest:Task ({0}) does not exist in DB.", taskId);
            }
        }

        /// <summary>
        /// This method handles a request of a dataProtection. The method will be called for each request type and will do all necessary steps to create the request, saves it to a file and calls the console application.
        /// </summary>
        public ErrorCode Handle()
        {
            var returnValue = ErrorCode.OK;

            if (Task == null || Report == null)
            {
                return ErrorCode.INVALID_PARAMS;
            }
            SiAuto.Main.LogObject(Level.Message, "ReportGenerator::EmployeeDataRequest:Handle:Handle request", this);
            // Only the System user counts as Automatic here; Wallboard and every other name count
            // as Manual.
            var requestType = UserName.Equals("System", StringComparison.InvariantCultureIgnoreCase) ? "Automatic" : "Manual";
            var requestDate = DateTime.Now.ToString(Culture);
            var response = string.Empty;
            var languageIsoCode = DataService.GetLanguageIsoCode(Task.Language_ID);
            // These three values are fixed to custom. They are passed to the history entry in the
            // order 7, 6, 5, matching the log labels FirstDay, LastDay and Range below.
            var parameter5 = "custom";
            var parameter6 = "custom";
            var parameter7 = "custom";
            SiAuto.Main.LogString(Level.Message, "ReportGenerator::EmployeeDataRequest:Handle:FirstDay", parameter7);
            SiAuto.Main.LogString(Level.Message, "ReportGenerator::EmployeeDataRequest:Handle:LastDay", parameter6);
            SiAuto.Main.LogString(Level.Message, "ReportGenerator::EmployeeDataRequest:Handle:Range", parameter5);
            SiAuto.Main.LogObject(Level.Message, "ReportGenerator::EmployeeDataRequest:Handle:Executing report", Report);
            try
            {
                // DataProtection returns the rows for this task within Timeout seconds. A null
                // result takes the No data branch, while an empty list still proceeds and builds a
                // request without rows.
                var result = Request.FunctionService.DataProtection( taskId, Timeout);
                if (result != null)
                {
                    SiAuto.Main.LogMessage("ReportGenerator::EmployeeDataRequest:Handle:Creating XML request");
                    var customPrefix = ReplaceSpecialParams(new Query { Description = Task.CustomNamePrefix }, seedDate, UrlParameters);
                    XmlDocument = ToXmlDocument();
                    // The returned ColumnDto list is mapped to Zeile rows through AutoMapper and
                    // appended to the model's row list. The document built just before is then
                    // rebuilt, so it includes these rows before the CSV text is produced.
                    GibBasisBerechnung.Zeilen.Liste.AddRange(Mapper.Map<List<ColumnDto>, List<Zeile>>(result));
                    SiAuto.Main.LogMessage("ReportGenerator::EmployeeDataRequest:Handle:Creating XML request");
                    XmlDocument = ToXmlDocument();
                    var csvResponse = ToCsvString();
                    // The CSV always goes to the Reports target folder, named from the resolved
                    // CustomNamePrefix, with no explicit file name.
                    var filePath = BuildFileName(".csv", customPrefix, true, TargetFolder.Reports, null);
                    SaveFile(csvResponse, filePath, false);
                    // The same CSV text is encoded with the request's Encoding and converted to
                    // Base64. It becomes an e-mail attachment named after the report when
                    // EmailAttachments contains csv; this test uses the setting as written,
                    // without lowercasing.
                    string base64 = Convert.ToBase64String(Encoding.GetBytes(csvResponse) );
                    if (Configurator.Get("EmailAttachments", "").Contains("csv"))
                    {
                        var emailDatei = new Datei { DateiName = Report.ReportName + ".csv", Daten = base64 };
                        GibBasisBerechnung.EmailDateien.Liste.Add(emailDatei);
                    };

                    // ReplyPdf is J only when the constructor's PDF branch ran. In that case a
                    // .pdf path built from the same prefix and folder as the CSV is placed into
                    // the parameters.
                    if (Parameter.Pdf.ReplyPdf.Equals("J", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var file2Path = BuildFileName(".pdf", customPrefix, true, TargetFolder.Reports, null);
                        Parameter.Pdf.ReplyPDF2File = file2Path;
                    };
                    // Rebuilt once more after the attachment and PDF path are set, before the XML
                    // string is captured and the request is sent.
                    XmlDocument = ToXmlDocument();
                    response = ToXmlString();
                    string statusMessage;
                    string pendingResponse = Send();
                    // Success requires the reply "console started", ignoring case; anything else
                    // yields CONSOLE_FAILED. Either way, the console reply itself is stored as the
                    // history message.
                    if (pendingResponse.Equals("console started", StringComparison.InvariantCultureIgnoreCase))
                    {
                        SiAuto.Main.LogMessage("ReportGenerator::EmployeeDataRequest:Handle:Request has been sent to backend successfully. Response: {0}", pendingResponse);
                        statusMessage = "Success";
                    }
                    else
                    {
                        SiAuto.Main.LogMessage("ReportGenerator::EmployeeDataRequest:Handle:Something went wrong while sending request to backend. Response: {0}", pendingResponse);
                        statusMessage = "Fail";
                        returnValue = ErrorCode.CONSOLE_FAILED;
                    }

                    RegisterHistoryEntry(taskId, "EmployeeDataRequest",
                        parameter7, parameter6, parameter5, languageIsoCode,
                        response, requestDate, requestType,
                        UserName, statusMessage, pendingResponse, Timeout);
                }
                else
                {
                    SiAuto.Main.LogMessage("ReportGenerator::EmployeeDataRequest:Handle:There is no data to generate a report for");
                    var statusMessage = "Fail";
                    var message = "No data";

                    RegisterHistoryEntry(taskId, "EmployeeDataRequest",
                        parameter7, parameter6, parameter5, languageIsoCode,
                        response, requestDate, requestType,
                        UserName, statusMessage, message, Timeout);
                }
            }
            catch (Exception ex)
            {
                SiAuto.Main.LogException("ReportGenerator::EmployeeDataRequest:Handle", ex);

                var message = "Error: " + ex.Message;
                var statusMessage = "Fail";

                RegisterHistoryEntry(taskId, "EmployeeDataRequest",
                        parameter7, parameter6, parameter5, languageIsoCode,
                        response, requestDate, requestType,
                        UserName, statusMessage, message, Timeout);
                returnValue = ErrorCode.UNKNOWN_ERROR;
                // SqlException number -2 becomes TIME_OUT; all other exceptions return
                // UNKNOWN_ERROR.
                if (ex is SqlException ex1)
                {
                    if (ex1.Number == -2)
                    {
                        returnValue = ErrorCode.TIME_OUT;
                    }
                }
            }
            return returnValue;
        }
    }
}

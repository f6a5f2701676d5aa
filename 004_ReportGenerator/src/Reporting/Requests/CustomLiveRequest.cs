/*
 * Builds and runs a live report request for one stored task. The constructor loads the task and
 * its report configuration and fills the inherited request parameters. Handle then runs the
 * report's custom SQL, puts the rows into the request XML and writes CSV or JSON output. Unless
 * JSON was asked for, it also hands the request to the backend console. Handle depends on the
 * constructor having found both the task and the report: if either lookup failed, Task or Report
 * stays null and Handle returns INVALID_PARAMS at once. Every outcome past that check, including
 * exceptions, is recorded through RegisterHistoryEntry.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using Gurock.SmartInspect;
using ReportGenerator.Configuration;
using ReportGenerator.Reporting.Models;
using ReportGenerator.Reporting.Responses;

namespace ReportGenerator.Reporting.Requests
{
    [XmlRoot("Request")]
    public class CustomLiveRequest : Request
    {
        /// <summary>
        /// Set only by the full constructor; an instance made by the parameterless serialization
        /// constructor keeps 0 here and false in json.
        /// </summary>
        private readonly int taskId;
        /// <summary>
        /// When true, Handle writes a .json file into the Json target folder and skips both the CSV
        /// file and the call to Send.
        /// </summary>
        private readonly bool json;

        /// <summary>
        /// Not serialized with the request. It names both the HTML template looked up under the
        /// live reports folder and the output file passed to BuildFileName.
        /// </summary>
        [XmlIgnore]
        public string FileName;

        /// <summary>
        /// Parameterless class constructor for serialization reasons.
        /// </summary>
        public CustomLiveRequest()
        {
            
        }

        /// <summary>
        /// This is the class' constructor which constructs a new instance of type CustomLiveRequest.
        /// </summary>
        /// <param name="taskId">The ID of the task that the request belongs to</param>
        /// <param name="fileName">The filename that specifies the output filename</param>
        /// <param name="seedDate">The seed date that may be used for default filenames and other replacing objects in the report config</param>
        /// <param name="userName">The name of the user that requested to create this report manually. This value is ignored in case the report was requested automatically</param>
        /// <param name="urlParameters">Additional parameters to control the report</param>
        /// <param name="json">Determines wether the report should be generated as json</param>
        /// <param name="timeout">The timeout in seconds</param>
        public CustomLiveRequest(int taskId, string fileName, DateTime seedDate, string userName, string urlParameters, bool json, int timeout)
            : base(true)
        {
            this.seedDate = seedDate;
            this.taskId = taskId;
            FileName = fileName;
            UserName = userName;
            UrlParameters = urlParameters;
            this.json = json;
            // The report config and all parameters below depend on this lookup; a missing task
            // leaves Task null, which Handle reports as INVALID_PARAMS.
            Task = DataService.GetTask(taskId, timeout, "");
            Timeout = timeout;
            if (Task != null)
            {
                SiAuto.Main.LogString(Level.Message, "ReportGenerator::CustomLiveRequest:Task found", Task.Name);
                Report = DataService.GetReportConfig(Task.ReportConfig_ID);
                SiAuto.Main.LogObject(Level.Message, "ReportGenerator::CustomLiveRequest:Report found", Report);
                if (Report != null)
                {
                    GibBasisBerechnung.Reportname = Report.ReportName;
                    GibBasisBerechnung.Taskname = Task.Name;
                    GibBasisBerechnung.NoCharts = !Task.WithCharts;
                    GibBasisBerechnung.Reporttyp = DataService.GetReportTypeName(Report.ReportConfig_ID);
                    Parameter.Pdf.SetId = DataService.GetReportSetId(Report.ReportType_ID);
                    Parameter.Pdf.HTMLTemplate = Task.HTMLTemplate;
                    Parameter.Pdf.ReplyChart = "J";
                    Parameter.Pdf.ReplyAsBase64 = "J";

                    // The live reports folder is resolved against the application's startup
                    // folder, defaulting to Reports\Html when the LiveReportsRootFolder setting is
                    // absent.
                    var liveReportsFolder = Path.Combine(System.Windows.Forms.Application.StartupPath,Configurator.Get("LiveReportsRootFolder", "Reports\\Html"));
                    var templateFile = Path.Combine(liveReportsFolder, FileName + ".html");
                    // Rejects a FileName that resolves outside the folder. For example, "..\x"
                    // turns C:\App\Reports\Html\..\x.html into C:\App\Reports\x.html, which fails
                    // the prefix test. The exception leaves the constructor, so no instance is
                    // returned. This check runs only when both the task and the report were found.
                    if (!IsInsideFolder(templateFile, liveReportsFolder))
                    {
                        SiAuto.Main.LogMessage("ReportGenerator::CustomLiveRequest:File name ({0}) leads outside the live reports folder.", FileName);
                        throw new ArgumentException("The file name must stay inside the live reports folder.", nameof(fileName));
                    }
                    Parameter.Pdf.ReplyTemplate2File = templateFile;

                    // The resolved task subject is appended to whatever subject the parameter
                    // object already holds rather than replacing it.
                    Parameter.Pdf.ReplyEMailSubject += ReplaceSpecialParams(new Query { Description = Task.TaskEmailSubject }, seedDate, UrlParameters);
                    // Task e-mail addresses override the default recipient only when the task has
                    // some; Handle may still clear the recipient for callers listed in
                    // ReplyNoEMailWhenCaller.
                    Parameter.Pdf.Reply2EMail = string.IsNullOrEmpty(Task.TaskEmails) ? Parameter.Pdf.Reply2EMail : Task.TaskEmails;
                    Parameter.Pdf.Culture = DataService.GetLanguageIsoCode(Task.Language_ID);
                }
                else
                {
                    SiAuto.Main.LogMessage("ReportGenerator::CustomLiveRequest:Report ({0}) does not exist in DB.", Task.ReportConfig_ID);
                }
            }
            else
            {
                SiAuto.Main.LogMessage("ReportGenerator::CustomLiveRequest:Task ({0}) does not exist in DB.", taskId);
            }
        }

        /// <summary>
        /// Normalizes the folder to a full path with exactly one trailing separator before the
        /// case-insensitive prefix test. This way a sibling such as C:\App\Reports\HtmlOld\a.html
        /// does not match C:\App\Reports\Html\.
        /// </summary>
        private static bool IsInsideFolder(string path, string folder)
        {
            var fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// This method handles a custom request. The method will be called for each request type and will do all necessary steps to create the request, saves it to a file and calls the console application.
        /// </summary>
        public ErrorCode Handle()
        {

            var returnValue = ErrorCode.OK;

            if(Task == null || Report == null)
            {
                return ErrorCode.INVALID_PARAMS;
            }
            SiAuto.Main.LogObject(Level.Message, "ReportGenerator::CustomLiveRequest:Handle:Handle request", this);
            // The setting is lowercased and searched for the lowercased user name as a substring.
            // Any user name contained anywhere in it suppresses the e-mail reply here and the CSV
            // file below. UserName must not be null at this point.
            var noEmailReceiving = Configurator.Get("ReplyNoEMailWhenCaller", "").ToLower();
            if (noEmailReceiving.Contains(UserName.ToLower()))
            {
                Parameter.Pdf.Reply2EMail = string.Empty;
            }
            // Requests from the System or Wallboard users count as Automatic in the history entry;
            // any other user name counts as Manual.
            var requestType = UserName.Equals("System",StringComparison.InvariantCultureIgnoreCase) || UserName.Equals("Wallboard", StringComparison.InvariantCultureIgnoreCase) ? "Automatic" : "Manual";
            var requestDate = DateTime.Now.ToString(Culture);
            var response = string.Empty;
            var languageIsoCode = DataService.GetLanguageIsoCode(Task.Language_ID);
            SiAuto.Main.LogObject(Level.Message, "ReportGenerator::CustomLiveRequest:Handle:Executing report", Report);
            var statusMessage = string.Empty;
            var message = string.Empty;
            try
            {
                // GetData runs the report's CustomQuery with the task, seed date and URL
                // parameters; a null result goes to the No data branch.
                var dataSet = GetData(new Query{SQL = Report.CustomQuery}, Report.ReportConfig_ID, Report.ReportType_ID, taskId, seedDate, UrlParameters, Timeout);
                if (dataSet != null)
                {
                    SiAuto.Main.LogMessage("ReportGenerator::CustomLiveRequest:Handle:Creating XML request");
                    //Create the automatic file name with a seed day that was given
                    var autoFileName = ReplaceSpecialParams(new Query { Description = Task.CustomNamePrefix }, seedDate, UrlParameters);

                    //Create the xml request
                    XmlDocument = ToXmlDocument();
                    // The DataSet is written as plain XML without schema, decoded with the
                    // request's Encoding and parsed. The result replaces the first Liste under
                    // Zeilen in the freshly built request document. Without that element the
                    // replace throws and the catch records the failure.
                    var memoryStream = new MemoryStream();
                    dataSet.WriteXml(memoryStream, XmlWriteMode.IgnoreSchema);
                    var table = XElement.Parse(Encoding.GetString(memoryStream.ToArray()));
                    XmlDocument.XPathSelectElement("//Zeilen//Liste").ReplaceWith(table);

                    // Wallboard calls skip the CSV file when they ask for JSON or when the task
                    // has an HTML template, which the constructor copied into the parameters.
                    var ignoreCsvCreation = UserName.Equals("Wallboard", StringComparison.InvariantCultureIgnoreCase) && (json || !string.IsNullOrWhiteSpace(Parameter.Pdf.HTMLTemplate));

                    // CSV is written only when the caller is not in the no-e-mail list, the
                    // Wallboard exception does not apply and JSON was not requested. For example,
                    // user Wallboard with json false and template Main gets no CSV but still
                    // reaches Send.
                    if (!(noEmailReceiving.Contains(UserName.ToLower()) || ignoreCsvCreation || json))
                    {
                        var csvResponse = ToCsvString();
                        //save it to a file
                        var filePath = BuildFileName(".csv", autoFileName, true, TargetFolder.Live, FileName);
                        SaveFile(csvResponse, filePath, false);
                    }

                    if (json)
                    {
                        var jsonResponse = ToJsonString();
                        //save it to a file
                        var filePath = BuildFileName(".json", autoFileName, true, TargetFolder.Json, FileName);
                        SaveFile(jsonResponse, filePath, false);
                    }

                    // For JSON requests Send is never called, so statusMessage and message stay
                    // empty and returnValue stays OK in the history entry.
                    if (!json)
                    {
                        message = Send();

                        // Only the reply "console started", ignoring case, counts as success; any
                        // other reply is logged, recorded as Fail and returned as CONSOLE_FAILED.
                        if (message.Equals("console started", StringComparison.InvariantCultureIgnoreCase))
                        {
                            SiAuto.Main.LogMessage("ReportGenerator::CustomLiveRequest:Handle:Request has been sent to backend successfully. Response: {0}", message);
                            statusMessage = "Success";
                        }
                        else
                        {
                            SiAuto.Main.LogMessage("ReportGenerator::CustomLiveRequest:Handle:Something went wrong while sending request to backend. Response: {0}", message);
                            statusMessage = "Fail";
                            returnValue = ErrorCode.CONSOLE_FAILED;
                        }
                    }
                    

                    // The request XML is captured only on this path. The No data and exception
                    // entries store an empty response unless the failure happened after this line.
                    response = ToXmlString();
                    RegisterHistoryEntry(taskId, "Live",
                        "custom", "custom", "custom", languageIsoCode,
                        response, requestDate, requestType,
                        UserName, statusMessage, message, Timeout);
                }
                else
                {
                    SiAuto.Main.LogMessage("ReportGenerator::CustomLiveRequest:Handle:There is no data to generate a report for");
                    statusMessage = "Fail";
                    message = "No data";

                    RegisterHistoryEntry(taskId, "Live",
                        "custom", "custom", "custom", languageIsoCode,
                        response, requestDate, requestType,
                        UserName, statusMessage, message, Timeout);
                }
            }
            catch (Exception ex)
            {
                SiAuto.Main.LogException("ReportGenerator::CustomLiveRequest:Handle", ex);
                
                statusMessage = "Fail";
                message = "Error: " + ex.Message;

                RegisterHistoryEntry(taskId, "Live",
                    "custom", "custom", "custom", languageIsoCode,
                    response, requestDate, requestType,
                    UserName, statusMessage, message, Timeout);
                returnValue = ErrorCode.UNKNOWN_ERROR;
                // SqlException number -2 is mapped to TIME_OUT; every other exception, including
                // other SQL errors, stays UNKNOWN_ERROR.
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

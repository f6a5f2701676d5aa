/*
 * Runs a task as a live report whose console output goes to an HTML file. The constructor loads
 * the task and its report configuration. It then fills GibBasisBerechnung and Parameter.Pdf: set
 * id, HTML template, chart reply, the HTML target path under LiveReportsRootFolder named after
 * FileName, subject, recipients and culture. Handle resolves the period from the task's range
 * code, queries and maps the data, writes a CSV file, may attach it to the email, and serializes
 * and sends the request. It records the result in history with report type "Live", and as
 * "Automatic" when the user is "System", otherwise "Manual".
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using AutoMapper;
using Gurock.SmartInspect;
using ReportGenerator.Configuration;
using ReportGenerator.Reporting.Models;

namespace ReportGenerator.Reporting.Requests
{
	[XmlRoot("Request")]
	public class StandardLiveRequest : Request
	{
		/// <summary>
		/// Used for the data query and the history entry, while the header and column lookups use
		/// Task.Task_ID.
		/// </summary>
		private int taskId;

		/// <summary>
		/// Kept out of the serialized request; it only names the HTML output file.
		/// </summary>
		[XmlIgnore]
		public string FileName { get; set; }

		public StandardLiveRequest() {}

		public StandardLiveRequest(int taskId, string fileName, string userName, string urlParameters, int timeout)
			: base(true)
		{
			this.taskId = taskId;
			FileName = fileName;
			UserName = userName;
			UrlParameters = urlParameters;
			Task = DataService.GetTask(taskId, timeout);
			Timeout = timeout;

			if (Task != null)
			{
				SiAuto.Main.LogObject(Level.Message, "ReportGenerator::StandardLiveRequest:Task found", Task);
				//get report definition
				Report = DataService.GetReportConfig(Task.ReportConfig_ID);
				SiAuto.Main.LogObject(Level.Message, "ReportGenerator::StandardLiveRequest:Report found", Report);

				if (Report != null)
				{
				    GibBasisBerechnung.Reportname = Report.ReportName;
					GibBasisBerechnung.Taskname = Task.Name;
				    GibBasisBerechnung.NoCharts = !Task.WithCharts;
					GibBasisBerechnung.Reporttyp = DataService.GetReportTypeName(Report.ReportConfig_ID);
					Parameter.Pdf.SetId = DataService.GetReportSetId(Report.ReportType_ID);
					Parameter.Pdf.HTMLTemplate = Task.HTMLTemplate;
					Parameter.Pdf.ReplyChart = "J";
					// With FileName "sales" and LiveReportsRootFolder "Live", this gives
					// StartupPath\Live\sales.html. An empty setting puts the file directly under
					// StartupPath.
					Parameter.Pdf.ReplyTemplate2File = Path.Combine(Application.StartupPath,
																	Configurator.Get("LiveReportsRootFolder", ""),
																	FileName + ".html");
					// Appends to whatever subject Parameter.Pdf already holds, after placeholders
					// in the task's subject are replaced using seedDate and UrlParameters.
					Parameter.Pdf.ReplyEMailSubject += ReplaceSpecialParams(new Query { Description = Task.TaskEmailSubject }, seedDate, UrlParameters);
					// The task's recipients replace the default only when they are non-empty.
					Parameter.Pdf.Reply2EMail = String.IsNullOrEmpty(Task.TaskEmails)
													? Parameter.Pdf.Reply2EMail
													: Task.TaskEmails;

					Parameter.Pdf.Culture = DataService.GetLanguageIsoCode(Task.Language_ID);
				}
				else
				{
					SiAuto.Main.LogMessage("ReportGenerator::StandardLiveRequest:Report ({0}) does not exist in DB.", Task.ReportConfig_ID);
				}
			}
			else
			{
				SiAuto.Main.LogMessage("ReportGenerator::StandardLiveRequest:Task ({0}) does not exist in DB.", this.taskId);
			}
		}

		/// <summary>
		/// Calls report <paramref name="firstDate"/> - <paramref name="lastDate"/>.
		/// </summary>
		/// <param name="firstDate">time period for report, start time</param>
		/// <param name="lastDate">time period for report, end time</param>
		public ErrorCode Handle(string firstDate, string lastDate)
		{
		    ErrorCode e = ErrorCode.OK;

		    if (Task == null)
				return ErrorCode.INVALID_PARAMS;

			SiAuto.Main.LogObject(Level.Message, "ReportGenerator::StandardLiveRequest:Handle:Handle request", this);

            // get user information to register call in history
            string buildType = UserName.Equals("System", StringComparison.InvariantCultureIgnoreCase)
                                   ? "Automatic"
                                   : "Manual";

			//init default parameters
			string date = DateTime.Now.ToString(Culture);
			string xmlRequest = String.Empty;

			// The language ISO code is stored with the history entry.
			String requestlanguage = DataService.GetLanguageIsoCode(Task.Language_ID);

			// get time span for report
			// if range == 0 then custom, get Start and End from params
			var itemCode = (ReportingConfig.Calendar.CalendarItemCode) Task.RangeCode;
			var timeRange = itemCode == ReportingConfig.Calendar.CalendarItemCode.Custom ? Task.Range : ReportingConfig.Calendar.CalendarParser.GetRange(itemCode);

			// A null, empty or whitespace date is replaced by the parser's first or last day for
			// the range code, in the sortable "s" format. Dates that are supplied are used as
			// given.
			var safeFirstDay = firstDate;
			if (String.IsNullOrWhiteSpace(safeFirstDay))
				safeFirstDay = ReportingConfig.Calendar.CalendarParser.GetFirstDay(itemCode).ToString("s");
			var safeLastDay = lastDate;
			if (String.IsNullOrWhiteSpace(safeLastDay))
				safeLastDay = ReportingConfig.Calendar.CalendarParser.CalculateLastDay(itemCode).ToString("s");

			SiAuto.Main.LogString(Level.Message, "ReportGenerator::StandardLiveRequest:Handle:FirstDay", safeFirstDay);
			SiAuto.Main.LogString(Level.Message, "ReportGenerator::StandardLiveRequest:Handle:LastDay", safeLastDay);
			SiAuto.Main.LogString(Level.Message, "ReportGenerator::StandardLiveRequest:Handle:Range", timeRange);

			//set parameters
			GibBasisBerechnung.ZeitraumVon = safeFirstDay;
			GibBasisBerechnung.ZeitraumBis = safeLastDay;

			SiAuto.Main.LogObject(Level.Message, "ReportGenerator::StandardLiveRequest:Handle:Executing report", Report);

			string requestStatus;
			string requestReturnParameter;

			try
			{
				//get headers for the report
				ModelsAndContracts.Dtos.ColumnDto columns = GetHeaders(Task.Task_ID, Report.ReportConfig_ID, Task.Language_ID);

				//get report data from database
				var data = GetData(Report.ReportConfig_ID, Report.ReportType_ID, taskId, safeFirstDay, safeLastDay, timeRange,
					columns, UrlParameters, Timeout);
				// A null result and an empty result both go to the "No data" branch, which still
				// writes a history entry.
				if ((data != null) && (data.Any()))
				{
					SiAuto.Main.LogMessage("ReportGenerator::StandardLiveRequest:Handle:Creating XML request");

					// transform received data from database into xml that the console can work with
					GibBasisBerechnung.Zeilen.Liste.AddRange(Mapper.Map<List<ModelsAndContracts.Dtos.ColumnDto>, List<Zeile>>(data));
					var includedcolumns = DataService.GetAllIncludedColumns(Task.Task_ID, Report.ReportConfig_ID, Task.Language_ID);
					// The mapped rows are appended to GibBasisBerechnung before this document is
					// built.
					XmlDocument = ToXmlDocument(includedcolumns);
					string csvResult = ToCsvString();

					// get file name for later reference and saving file
					string preFileName = ReplaceSpecialParams( new Query { Description = Task.CustomNamePrefix ?? "" }, seedDate, UrlParameters );
					// The flag is true when the expanded prefix is non-empty. In that case the
					// prefix becomes the base name; otherwise the first day does. The flag is
					// passed on to BuildFileName.
					bool useFileNameAsFallback = !String.IsNullOrEmpty(preFileName);
					string prefixOrFallback = useFileNameAsFallback ? preFileName : safeFirstDay;
					string fileName = BuildFileName(".csv", prefixOrFallback, useFileNameAsFallback);
					SaveFile(csvResult, fileName);

					// here we are adding the report's data in a csv representation to the request and with that to the email as an attachment
					string csvBase64String = Convert.ToBase64String(Encoding.GetBytes(csvResult));
					// Attaches the CSV only when "EmailAttachments" contains "csv"
					// (case-sensitive), named after the report rather than the saved file.
					if (Configurator.Get("EmailAttachments", "").Contains("csv"))
					{
						string fileNameOnly = Report.ReportName + ".csv";

						Datei file = new Datei { DateiName = fileNameOnly, Daten = csvBase64String };
						GibBasisBerechnung.EmailDateien.Liste.Add(file);
					}

					// Rebuilt after the optional attachment is added, before the XML string is
					// taken.
					XmlDocument = ToXmlDocument(includedcolumns);
					xmlRequest = ToXmlString();

					// send request to console
					string response = Send();
					// Only "console started", compared ignoring case, counts as success; anything
					// else gives CONSOLE_FAILED.
					if (response.Equals("console started", StringComparison.InvariantCultureIgnoreCase))
					{
						SiAuto.Main.LogMessage("ReportGenerator::StandardLiveRequest:Handle:Request has been sent to backend successfully. Response: {0}", response);
						requestStatus = "Success";
					}
					else
					{
						SiAuto.Main.LogMessage("ReportGenerator::StandardLiveRequest:Handle:Something went wrong while sending request to backend. Response: {0}", response);
						requestStatus = "Fail";
					    e = ErrorCode.CONSOLE_FAILED;
					}
					// The raw response is stored in the "Live" history entry together with the
					// resolved dates and range.
					requestReturnParameter = response;

					// save to history table
					RegisterHistoryEntry(taskId, "Live", safeFirstDay, safeLastDay, timeRange, requestlanguage, xmlRequest, date,
										 buildType, UserName, requestStatus, requestReturnParameter, Timeout);
				}
				else
				{
					SiAuto.Main.LogMessage("ReportGenerator::StandardLiveRequest:Handle:There is no data to generate a report for");
					requestStatus = "Fail";
					requestReturnParameter = "No data";
					RegisterHistoryEntry(taskId, "Live", safeFirstDay, safeLastDay, timeRange, requestlanguage, xmlRequest, date,
					                     buildType, UserName, requestStatus, requestReturnParameter, Timeout);
				}
			}
			catch (Exception ex)
			{
				// Every failure inside the try ends here and still writes a "Fail" history entry
				// holding "Error: " plus the message.
				SiAuto.Main.LogException("ReportGenerator::CustomNormalRequest:Handle", ex);

				const string msg = "Error: {0}";
				string userString = String.Format(msg, ex.Message);

				requestStatus = "Fail";
				requestReturnParameter = userString;

				// save to history table
				RegisterHistoryEntry(taskId, "Live", safeFirstDay, safeLastDay, timeRange, requestlanguage, xmlRequest, date,
									 buildType, UserName, requestStatus, requestReturnParameter, Timeout);

				e = ErrorCode.UNKNOWN_ERROR;

			    SqlException sqlEx = ex as SqlException;
			    SqlException sqlException = sqlEx;
			    // A SqlException with Number -2 becomes TIME_OUT; every other exception stays
			    // UNKNOWN_ERROR.
			    if (sqlEx != null && sqlException.Number == -2)
			    {
			        e = ErrorCode.TIME_OUT;
			    }
			}

			// Remains OK only when data existed and the console accepted the request.
			return e;
		}
	}
}

/*
 * Runs a task as a normal report with optional PDF output. The constructor loads the task and its
 * report configuration and fills GibBasisBerechnung and Parameter.Pdf. It requests a PDF reply
 * only when email attachments include "pdf" and the task has a PDF template. Handle resolves the
 * report period from the task's range code, filling blank dates from the calendar parser. It
 * queries and maps the data, saves a CSV file, and sets the PDF target path when a PDF reply was
 * requested. It may attach the CSV to the email, sends the serialized request to the console and
 * records the outcome in history with report type "Normal". Both Task and Report must have been
 * found, or Handle returns INVALID_PARAMS.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Serialization;
using AutoMapper;
using Gurock.SmartInspect;
using ReportGenerator.Configuration;
using ReportGenerator.Reporting.Models;

namespace ReportGenerator.Reporting.Requests
{
	[XmlRoot("Request")]
	public class StandardNormalRequest : Request
	{
		/// <summary>
		/// Used for the data query and the history entry; header and column lookups use
		/// Task.Task_ID.
		/// </summary>
		private readonly int taskId;

		/// <summary>
		/// Leaves Task and Report unset, so Handle on such an instance returns INVALID_PARAMS.
		/// </summary>
		public StandardNormalRequest() {}

		/// <summary>
		/// Handles a report call, uses <paramref name="taskId"/> to execute task with parameters.
		/// Reads data from database (tasks, report...).
		/// </summary>
		/// <param name="taskId">Id of the task to execute</param>
		public StandardNormalRequest(int taskId, string userName, string urlParameters, int timeout)
			: base(true)
		{
			this.taskId = taskId;
			UserName = userName;
			UrlParameters = urlParameters;
			Task = DataService.GetTask(this.taskId, timeout);
			Timeout = timeout;
			
			if (Task != null)
			{
				SiAuto.Main.LogObject(Level.Message, "ReportGenerator::StandardNormalRequest:Task found", Task);
				//get report definition
				Report = DataService.GetReportConfig(Task.ReportConfig_ID);
				SiAuto.Main.LogObject(Level.Message, "ReportGenerator::StandardNormalRequest:Report found", Report);
				if (Report != null)
				{
				    GibBasisBerechnung.Reportname = Report.ReportName;
					GibBasisBerechnung.Taskname = Task.Name;
				    GibBasisBerechnung.NoCharts = !Task.WithCharts;
					GibBasisBerechnung.Reporttyp = DataService.GetReportTypeName(Report.ReportConfig_ID);
					Parameter.Pdf.SetId = DataService.GetReportSetId(Report.ReportType_ID);
					// The PDF template is set even when no PDF reply is requested below.
					Parameter.Pdf.Template = Task.PDFTemplate;
					
					// pdf in email attachment?
					if (Configurator.Get("EmailAttachments", "").ToLower().Contains("pdf") && (!String.IsNullOrEmpty(Task.PDFTemplate)))
					{
						Parameter.Pdf.ReplyPdf = "J";
						Parameter.Pdf.ReplyPDFName = Report.ReportName;
					    // The task's PDF password is passed through as the protection setting for
					    // the emailed PDF.
					    Parameter.Pdf.ReplyProtectedPDF = Task.PDFPassword;
					}

					// Appends to the existing subject after placeholders in the task's subject are
					// replaced using seedDate and UrlParameters.
					Parameter.Pdf.ReplyEMailSubject += ReplaceSpecialParams(new Query { Description = Task.TaskEmailSubject }, seedDate, UrlParameters);
					// The task's recipients replace the default only when they are non-empty.
					Parameter.Pdf.Reply2EMail = String.IsNullOrEmpty(Task.TaskEmails)
													? Parameter.Pdf.Reply2EMail
													: Task.TaskEmails;

					Parameter.Pdf.Culture = DataService.GetLanguageIsoCode(Task.Language_ID);
				}
				else
				{
					SiAuto.Main.LogMessage("ReportGenerator::StandardNormalRequest:Report ({0}) does not exist in DB.", Task.ReportConfig_ID);
				}
			}
			else
			{
				SiAuto.Main.LogMessage("ReportGenerator::StandardNormalRequest:Task ({0}) does not exist in DB.", this.taskId);
			}
		}

		/// <summary>
		/// calls report <paramref name="firstDate"/> - <paramref name="lastDate"/>.
		/// </summary>
		/// <param name="firstDate">time period for report, start time</param>
		/// <param name="lastDate">time period for report, end time</param>
		public ErrorCode Handle(string firstDate, string lastDate)
		{
            ErrorCode e = ErrorCode.OK;

			if ((Task == null) || (Report == null))
				return ErrorCode.INVALID_PARAMS;

			SiAuto.Main.LogObject(Level.Message, "ReportGenerator::StandardNormalRequest:Handle:Handle request", this);

		    // get user information to register call in history
		    string buildType = UserName.Equals("System", StringComparison.InvariantCultureIgnoreCase) ? "Automatic" : "Manual";

			//init default parameters
			string date = DateTime.Now.ToString(Culture);
			string xmlRequest = String.Empty;

			// The language ISO code is stored with the history entry.
			String requestlanguage = DataService.GetLanguageIsoCode(Task.Language_ID);

			// get time span for report
			// if range == 0 then custom, get Start and End from params
			var itemCode = (ReportingConfig.Calendar.CalendarItemCode)Task.RangeCode;
			var timeRange = itemCode == ReportingConfig.Calendar.CalendarItemCode.Custom ? Task.Range : ReportingConfig.Calendar.CalendarParser.GetRange(itemCode);

			// A null, empty or whitespace date is replaced by the parser's first or last day for
			// the range code, in the sortable "s" format. Dates that are supplied are used as
			// given.
			var startDay = firstDate;
			if (String.IsNullOrWhiteSpace(startDay))
				startDay = ReportingConfig.Calendar.CalendarParser.GetFirstDay(itemCode).ToString("s");
			var endDay = lastDate;
			if (String.IsNullOrWhiteSpace(endDay))
				endDay = ReportingConfig.Calendar.CalendarParser.CalculateLastDay(itemCode).ToString("s");

			SiAuto.Main.LogString(Level.Message, "ReportGenerator::StandardNormalRequest:Handle:FirstDay", startDay);
			SiAuto.Main.LogString(Level.Message, "ReportGenerator::StandardNormalRequest:Handle:LastDay", endDay);
			SiAuto.Main.LogString(Level.Message, "ReportGenerator::StandardNormalRequest:Handle:Range", timeRange);
			
			//set parameters
			GibBasisBerechnung.ZeitraumVon = startDay;
			GibBasisBerechnung.ZeitraumBis = endDay;

			SiAuto.Main.LogObject(Level.Message, "ReportGenerator::StandardNormalRequest:Handle:Executing report", Report);

			string requestStatus;
			string requestReturnParameter;

			try
			{
				//get column headers for the report
				ModelsAndContracts.Dtos.ColumnDto columns = GetHeaders(Task.Task_ID, Report.ReportConfig_ID, Task.Language_ID);

				//get report data from database
				var data = GetData(Report.ReportConfig_ID, Report.ReportType_ID, taskId, startDay, endDay, timeRange,
					columns, UrlParameters, Timeout);
				// A null result and an empty result both go to the "No data" branch, which still
				// writes a history entry.
				if ((data != null) && (data.Any()))
				{
					SiAuto.Main.LogMessage("ReportGenerator::StandardNormalRequest:Handle:Creating XML request");

					// transform received data from database into xml that the console can work with
					GibBasisBerechnung.Zeilen.Liste.AddRange(Mapper.Map<List<ModelsAndContracts.Dtos.ColumnDto>, List<Zeile>>(data));
					var includedcolumns = DataService.GetAllIncludedColumns(Task.Task_ID, Report.ReportConfig_ID , Task.Language_ID);
					XmlDocument = ToXmlDocument(includedcolumns);
					string csvResult = ToCsvString();

					// get file name for later reference and saving file
					string preFileName = ReplaceSpecialParams(new Query { Description = Task.CustomNamePrefix ?? "" }, seedDate, UrlParameters);
					// The flag is true when the expanded prefix is non-empty. In that case the
					// prefix becomes the base name; with an empty prefix the start day is used.
					// The flag is passed on to BuildFileName.
					bool useFileNameAsFallback = !String.IsNullOrEmpty(preFileName);
					string prefixOrFallback = useFileNameAsFallback ? preFileName : startDay;
					string fileName = BuildFileName(".csv", prefixOrFallback, useFileNameAsFallback);
					SaveFile(csvResult, fileName);
					// When the constructor enabled a PDF reply, the PDF target is built from the
					// same base name and flag as the CSV, with the ".pdf" extension.
					if (Parameter.Pdf.ReplyPdf.Equals("J", StringComparison.InvariantCultureIgnoreCase))
					{
						string fileNamePdf = BuildFileName(".pdf", prefixOrFallback, useFileNameAsFallback);
						// path inkl. '.pdf
						Parameter.Pdf.ReplyPDF2File = fileNamePdf;
					}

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
					// Rebuilt after the optional attachment and PDF path are set, before the XML
					// string is taken.
					XmlDocument = ToXmlDocument(includedcolumns);
					xmlRequest = ToXmlString();

					// send request to console
					string response = Send();
					// Only "console started", compared ignoring case, counts as success; anything
					// else gives CONSOLE_FAILED.
					if (response.Equals("console started", StringComparison.InvariantCultureIgnoreCase))
					{
						SiAuto.Main.LogMessage("ReportGenerator::StandardNormalRequest:Handle:Request has been sent to backend successfully. Response: {0}", response);
						requestStatus = "Success";
					}
					else
					{
						SiAuto.Main.LogMessage("ReportGenerator::StandardNormalRequest:Handle:Something went wrong while sending request to backend. Response: {0}", response);
						requestStatus = "Fail";
					    e = ErrorCode.CONSOLE_FAILED;
					}
					// The raw response is stored in the "Normal" history entry together with the
					// resolved dates and range.
					requestReturnParameter = response;

					// save to history table
					RegisterHistoryEntry(taskId, "Normal", startDay, endDay, timeRange, requestlanguage, xmlRequest, date,
					                     buildType, UserName, requestStatus, requestReturnParameter, Timeout);
				}
				else
				{
					SiAuto.Main.LogMessage("ReportGenerator::StandardNormalRequest:Handle:There is no data to generate a report for");
					requestStatus = "Fail";
					requestReturnParameter = "No data";
					RegisterHistoryEntry(taskId, "Normal", startDay, endDay, timeRange, requestlanguage, xmlRequest, date,
					                     buildType, UserName, requestStatus, requestReturnParameter, Timeout);
				}
			}
			catch (Exception ex)
			{
				// Every failure inside the try ends here and still writes a "Fail" history entry
				// holding "Error: " plus the message.
				SiAuto.Main.LogException("ReportGenerator::StandardNormalRequest:Handle", ex);

				const string msg = "Error: {0}";
				string userString = String.Format(msg, ex.Message);

				requestStatus = "Fail";
				requestReturnParameter = userString;

				// save to history table
				RegisterHistoryEntry(taskId, "Normal", startDay, endDay, timeRange, requestlanguage, xmlRequest, date,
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

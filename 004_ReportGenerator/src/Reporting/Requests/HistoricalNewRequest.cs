/*
 * Re-runs a previously recorded report call against current data. The constructor loads the
 * call-history record, then that record's task, then the task's report configuration. It copies
 * the report name, report type and PDF settings from the stored XML request into this instance.
 * Handle queries data for a period, which defaults to the recorded first and last day, maps the
 * rows into GibBasisBerechnung, writes a CSV file and may attach it to the email. It then
 * serializes the request, sends it to the console and writes the outcome to the history table. If
 * any of the three constructor lookups returned null, Handle returns INVALID_PARAMS before
 * querying anything.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using AutoMapper;
using Gurock.SmartInspect;
using ReportGenerator.Configuration;
using ReportGenerator.Reporting.Models;

namespace ReportGenerator.Reporting.Requests
{
	/// <summary>
	/// Serialized under the element name "Request", the same root name used by the other request
	/// classes in this document.
	/// </summary>
	[XmlRoot("Request")]
	public class HistoricalNewRequest : Request
	{
		/// <summary>
		/// The call-history record loaded by the constructor; it is null when the id is unknown,
		/// and then both Handle overloads return INVALID_PARAMS.
		/// </summary>
		private readonly ModelsAndContracts.Dtos.CallHistoryDto historicalTask;
		private readonly int historicalTaskId;

		/// <summary>
		/// Leaves Task, Report and historicalTask unset, so Handle on an instance built this way
		/// returns INVALID_PARAMS.
		/// </summary>
		public HistoricalNewRequest() {}

		/// <summary>
		/// The lookups are chained: the task id comes from the history record and the report config
		/// id from the task. A missing link is only logged, not thrown, and every later lookup is
		/// skipped, leaving those fields null.
		/// </summary>
		public HistoricalNewRequest(int historicalTaskId, string userName, string urlParameters, int timeout)
			: base(true)
		{
			this.historicalTaskId = historicalTaskId;
			UserName = userName;
			UrlParameters = urlParameters;
			historicalTask = DataService.GetCallHistory(this.historicalTaskId, timeout);
			Timeout = timeout;

			if (historicalTask != null)
			{
				SiAuto.Main.LogObject(Level.Message, "ReportGenerator::HistoricalNewRequest:Handle:Historical task found", historicalTask);
				//get task
				Task = DataService.GetTask(historicalTask.Task_ID, timeout);
				if (Task != null)
				{
					SiAuto.Main.LogObject(Level.Message, "ReportGenerator::HistoricalNewRequest:Task found", Task);
					//get report definition
					Report = DataService.GetReportConfig(Task.ReportConfig_ID);
					if (Report != null)
					{
						// The stored XmlRequest is deserialized so the rerun keeps the original
						// report name, report type and PDF settings. The task name and chart flag
						// come from the current task row instead.
						Request request = ToRequest(historicalTask.XmlRequest);

						GibBasisBerechnung.Reportname = request.GibBasisBerechnung.Reportname;
						GibBasisBerechnung.Taskname = Task.Name;
					    // NoCharts is the inverse of the task's WithCharts flag.
					    GibBasisBerechnung.NoCharts = !Task.WithCharts;
                        GibBasisBerechnung.Reporttyp = request.GibBasisBerechnung.Reporttyp;
						// Takes the stored request's Pdf settings object as a whole rather than
						// rebuilding it from the task, as the standard requests do.
						Parameter.Pdf = request.Parameter.Pdf;
					}
					else
					{
						SiAuto.Main.LogMessage("ReportGenerator::HistoricalNewRequest:Report ({0}) does not exist in DB.", Task.ReportConfig_ID);
					}
				}
				else
				{
					SiAuto.Main.LogMessage("ReportGenerator::HistoricalNewRequest:Task ({0}) does not exist in DB.", historicalTask.Task_ID);
				}
			}
			else
			{
				SiAuto.Main.LogMessage("ReportGenerator::HistoricalNewRequest:Historical task ({0}) does not exist in DB.",
					this.historicalTaskId);
			}
		}

		/// <summary>
		/// Uses the FirstDay and LastDay recorded in the history entry as the report period.
		/// </summary>
		public ErrorCode Handle()
		{
			return historicalTask == null ? ErrorCode.INVALID_PARAMS : Handle(historicalTask.FirstDay, historicalTask.LastDay);
		}

		/// <summary>
		/// Lets the caller override the recorded period. The result is OK, CONSOLE_FAILED,
		/// UNKNOWN_ERROR, TIME_OUT or INVALID_PARAMS.
		/// </summary>
		public ErrorCode Handle(string firstDay, string lastDay)
		{
		    ErrorCode e = ErrorCode.OK;

			if ((Task == null) || (historicalTask == null) || (Report == null))
				return ErrorCode.INVALID_PARAMS;

			SiAuto.Main.LogObject(Level.Message, "ReportGenerator::HistoricalNewRequest:Handle:Handle request", this);

			//init parameters
			string date = DateTime.Now.ToString(Culture);
			// Stays empty unless serialization is reached, so the "No data" entry and an early
			// exception record an empty XML request.
			string xmlRequest = String.Empty;


			//set parameters
			GibBasisBerechnung.ZeitraumVon = firstDay;
			GibBasisBerechnung.ZeitraumBis = lastDay;

			SiAuto.Main.LogObject(Level.Message, "ReportGenerator::HistoricalNewRequest:Handle:Executing report", Report);

			string requestStatus;
			string requestReturnParameter;

			try
			{
				//get column headers for the report
				ModelsAndContracts.Dtos.ColumnDto columns = GetHeaders(Task.Task_ID, Report.ReportConfig_ID, Task.Language_ID);

				//get report data from database
				var data = GetData(Report.ReportConfig_ID, Report.ReportType_ID, Task.Task_ID, firstDay,
					lastDay, historicalTask.Range, columns, UrlParameters, Timeout);
				// A null result and an empty result both take the "No data" branch, which still
				// writes a history entry.
				if ((data != null) && (data.Any()))
				{
					SiAuto.Main.LogMessage("ReportGenerator::HistoricalNewRequest:Handle:Creating XML request");

					// transform received data from database into xml that the console can work with
					GibBasisBerechnung.Zeilen.Liste.AddRange(Mapper.Map<List<ModelsAndContracts.Dtos.ColumnDto>, List<Zeile>>(data));
					var includedcolumns = DataService.GetAllIncludedColumns(Task.Task_ID, Report.ReportConfig_ID, Task.Language_ID);
					XmlDocument = ToXmlDocument(includedcolumns);
					string csvResult = ToCsvString();
					
					// get file name for later reference and saving file
					string preFileName = Task.CustomNamePrefix + firstDay;
					string fileName = BuildFileName(".csv", preFileName);
					SaveFile(csvResult, fileName);

					// here we are adding the report's data in a csv representation to the request and with that to the email as an attachment
					string csvBase64String = Convert.ToBase64String(Encoding.GetBytes(csvResult));
					// Attaches the CSV only when the "EmailAttachments" setting contains "csv"
					// (case-sensitive). The attachment is named after the report, not after the
					// saved file.
					if (Configurator.Get("EmailAttachments", "").Contains("csv"))
					{
						string fileNameOnly = Report.ReportName + ".csv";

						Datei file = new Datei {DateiName = fileNameOnly, Daten = csvBase64String};
						GibBasisBerechnung.EmailDateien.Liste.Add(file);
					}

					// Rebuilt after the CSV attachment may have been added to GibBasisBerechnung,
					// before the XML string is taken from it.
					XmlDocument = ToXmlDocument(includedcolumns);
					xmlRequest = ToXmlString();

					// send request to console
					string response = Send();
					// Only the text "console started", compared ignoring case, counts as success;
					// any other response yields CONSOLE_FAILED.
					if (response.Equals("console started", StringComparison.InvariantCultureIgnoreCase))
					{
						SiAuto.Main.LogMessage("ReportGenerator::HistoricalNewRequest:Handle:Request has been sent to backend successfully. Response: {0}", response);
						requestStatus = "Success";
					}
					else
					{
						SiAuto.Main.LogMessage("ReportGenerator::HistoricalNewRequest:Handle:Something went wrong while sending request to backend. Response: {0}", response);
						requestStatus = "Fail";
					    e = ErrorCode.CONSOLE_FAILED;
					}
					// The raw console response becomes the return parameter of the history entry.
					// That entry always uses build type "Manual" and takes the report type, range
					// and language from the original history record.
					requestReturnParameter = response;

					// save to history table
					RegisterHistoryEntry(Task.Task_ID, historicalTask.ReportType, firstDay, lastDay, historicalTask.Range,
						historicalTask.Language, xmlRequest, date, "Manual", UserName, requestStatus, requestReturnParameter, Timeout);
				}
				else
				{
					SiAuto.Main.LogMessage("ReportGenerator::HistoricalNewRequest:Handle:There is no data to generate a report for");
					requestStatus = "Fail";
					requestReturnParameter = "No data";
					RegisterHistoryEntry(Task.Task_ID, historicalTask.ReportType, firstDay, lastDay, historicalTask.Range,
					                     historicalTask.Language, xmlRequest, date, "Manual", UserName, requestStatus,
					                     requestReturnParameter, Timeout);
				}
			}
			catch (Exception ex)
			{
				// Every exception from the header and data lookup, file saving or sending ends
				// here and still produces a "Fail" history entry.
				SiAuto.Main.LogException("ReportGenerator::HistoricalNewRequest:Handle", ex);

				const string msg = "Error: {0}";
				// The history entry stores "Error: " followed by the exception message.
				string userString = String.Format(msg, ex.Message);

				requestStatus = "Fail";
				requestReturnParameter = userString;

				// save to history table
				RegisterHistoryEntry(Task.Task_ID, historicalTask.ReportType, firstDay, lastDay, historicalTask.Range,
									 historicalTask.Language, xmlRequest, date, "Manual", UserName, requestStatus,
									 requestReturnParameter, Timeout);

			    e = ErrorCode.UNKNOWN_ERROR;

			    SqlException sqlEx = ex as SqlException;
			    SqlException sqlException = sqlEx;
			    // A SqlException with Number -2 is reported as TIME_OUT; every other exception
			    // stays UNKNOWN_ERROR.
			    if (sqlEx != null && sqlException.Number == -2)
			    {
			        e = ErrorCode.TIME_OUT;
			    }
			}

			// Remains OK only when data existed and the console answered "console started".
			return e;
		}
	}
}

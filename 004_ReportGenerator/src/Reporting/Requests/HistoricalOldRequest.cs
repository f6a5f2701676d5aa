/*
 * Replays a recorded report call exactly as it was stored. The constructor loads the call-history
 * record, and Handle resends its XmlRequest unchanged, without a new data query, then writes a run
 * entry against the history id. Send chooses one of two routes. When the "CallConsole" setting is
 * "N", it passes the XML to ReportGenerator.SendRequest. Otherwise it writes the XML to a uniquely
 * named file under the application's ReportEngine\DataExchange folder and hands that path to
 * ReportGenerator.CallConsole.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Gurock.SmartInspect;
using ReportGenerator.Configuration;

namespace ReportGenerator.Reporting.Requests
{
	[XmlRoot("Request")]
	public class HistoricalOldRequest : Request
	{
		[XmlIgnore]
		private readonly int historicalTaskId;
		private readonly ModelsAndContracts.Dtos.CallHistoryDto historicalTask;

		public HistoricalOldRequest() {}

		public HistoricalOldRequest(int historicalTaskId, string userName, string urlParameters, int timeout)
			: base(true)
		{
			this.historicalTaskId = historicalTaskId;
			UserName = userName;
			UrlParameters = urlParameters;
			historicalTask = DataService.GetCallHistory(this.historicalTaskId, timeout);
			Timeout = timeout;
			if (historicalTask != null)
			{
				SiAuto.Main.LogObject(Level.Message, "ReportGenerator::HistoricalOldRequest:Historical task found", historicalTask);
			}
			else
			{
				SiAuto.Main.LogMessage("ReportGenerator::HistoricalOldRequest:Historical task ({0}) does not exist in DB.",
					this.historicalTaskId);
			}
		}

		/// <summary>
		/// Returns INVALID_PARAMS when the record is missing. Any response other than "console
		/// started" (ignoring case) gives CONSOLE_FAILED; otherwise the result is OK.
		/// </summary>
		public ErrorCode Handle()
		{
		    ErrorCode e = ErrorCode.OK;

		    if (historicalTask == null)
				return ErrorCode.INVALID_PARAMS;

			SiAuto.Main.LogObject(Level.Message, "ReportGenerator::HistoricalOldRequest:Handle:Handle request", this);

			string date = DateTime.Now.ToString(Culture);

			string requestStatus;
			string requestReturnParameter = Send(historicalTask.XmlRequest);
			// send request to console
			if (requestReturnParameter.Equals("console started", StringComparison.InvariantCultureIgnoreCase))
			{
				SiAuto.Main.LogMessage("ReportGenerator::HistoricalOldRequest:Handle:Request has been sent to backend successfully. Response: {0}", requestReturnParameter);
				requestStatus = "Success";
			}
			else
			{
				SiAuto.Main.LogMessage("ReportGenerator::HistoricalOldRequest:Handle:Something went wrong while sending request to backend. Response: {0}", requestReturnParameter);
				requestStatus = "Fail";
			    // A failing send is still recorded as a run entry, with the response text as its
			    // return parameter.
			    e = ErrorCode.CONSOLE_FAILED;
			}

			// save to history table
			DataService.RegisterRunEntry(historicalTaskId, date, "Manual", UserName, requestStatus, requestReturnParameter, Timeout);

		    return e;
		}

		public String Send(string xmlRequest)
		{
			// Defaults to "J", so the file route is taken unless the setting is exactly "N", which
			// is compared case-sensitively.
			string callConsole = Configurator.Get("CallConsole", "J");

			try
			{
				if (callConsole.Equals("N"))
				{
					return ReportGenerator.SendRequest(xmlRequest, Parameter.Pdf.SetId, Parameter.Pdf.MandantId, Encoding);
				}
				else
				{
					// The GUID prefix gives each request its own exchange file, so concurrent runs
					// do not overwrite each other.
					string dataExchangeFile = Guid.NewGuid() + "_request.xml";
					string dataExchangeFolder = Path.Combine(Application.StartupPath, "ReportEngine", "DataExchange");
					string fileWithPath = Path.Combine(dataExchangeFolder, dataExchangeFile);
					string filePath = SaveFile(xmlRequest, fileWithPath, true);
					return ReportGenerator.CallConsole(filePath);
				}
			}
			catch (Exception ex)
			{
				SiAuto.Main.LogException("ReportGenerator::HistoricalOldRequest:Send", ex);
				// The exception message is returned as the response, so Handle records it as
				// "Fail" with CONSOLE_FAILED.
				return ex.Message;
			}
		}
	}
}

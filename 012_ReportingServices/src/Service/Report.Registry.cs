using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using Gurock.SmartInspect;
using Microsoft.Win32;
using Trace;

namespace ReportingServices.Service
{
	public partial class Report
	{
		/// <summary>
		/// The reports as the settings dialog writes them, one subkey per report.
		/// </summary>
		internal const string ReportsKey = @"SOFTWARE\valdaNo\Reporting Services\Reports";

		/// <summary>
		/// Reads the report's values and its Queries and Parameters subkeys. Values the dialog does
		/// not write fall back to their defaults; parameters already given by a request are kept.
		/// </summary>
		private void ReadFromRegistry()
		{
			try
			{
				using (RegistryKey ReportKey = Registry.LocalMachine.OpenSubKey(ReportsKey + "\\" + Key))
				{
					if (ReportKey == null)
					{
						Tracing.Default.LogString(Level.Message, "ReportingServices::Report:ReadFromRegistry:Report not found", Key);
						return;
					}

					Name = ReportKey.GetValue("Name", Key).ToString();
					Enabled = ReportKey.GetValue("Enabled", 0).ToString() == "1";
					RunNow = Convert.ToInt32(ReportKey.GetValue("RunNow", 0).ToString());
					MailEnabled = ReportKey.GetValue("MailEnabled", 0).ToString() == "1";
					MailServer = ReportKey.GetValue("MailServer", "localhost").ToString();
					MailServerPort = Convert.ToInt32(ReportKey.GetValue("MailServerPort", 25).ToString());
					MailUserName = ReportKey.GetValue("MailUserName", String.Empty).ToString();
					MailPassword = ReportKey.GetValue("MailPassword", String.Empty).ToString();
					MailSSLEnabled = ReportKey.GetValue("MailSSLEnabled", 0).ToString() == "1";
					MailSender = ReportKey.GetValue("MailSender", "report@reporting.example").ToString();
					MailSenderName = ReportKey.GetValue("MailSenderName", String.Empty).ToString();
					MailRecipient = ReportKey.GetValue("MailRecipient", "report@customer.example").ToString();
					MailPriority = (MailPriority)Enum.Parse(typeof(MailPriority), ReportKey.GetValue("MailPriority", "Normal").ToString(), true);
					ExportFilter = ReportKey.GetValue("ExportFilter", "CSV").ToString();
					ExportFilterParameter = ReportKey.GetValue("ExportFilterParameter", String.Empty).ToString();
					PreProcessing = ReportKey.GetValue("PreProcessing", String.Empty).ToString();
					PreProcessingArguments = ReportKey.GetValue("PreProcessingArguments", String.Empty).ToString();
					PostProcessing = ReportKey.GetValue("PostProcessing", String.Empty).ToString();
					PostProcessingArguments = ReportKey.GetValue("PostProcessingArguments", String.Empty).ToString();

					using (RegistryKey QueriesKey = ReportKey.OpenSubKey("Queries"))
					{
						int MaxQueries = QueriesKey == null ? 0 : Convert.ToInt32(QueriesKey.GetValue("MaxQueries", 10).ToString());

						for (int i = 1; i <= MaxQueries; i++)
						{
							object SQL = QueriesKey.GetValue("Query" + i);
							Query Query = new Query
							{
								Name = "Query" + i,
								SQL = SQL is string[] ? String.Join("\r\n", (string[])SQL) : (SQL ?? String.Empty).ToString(),
								Description = QueriesKey.GetValue("Query" + i + ".Description", String.Empty).ToString(),
								Type = QueriesKey.GetValue("Query" + i + ".Type", "Query").ToString(),
								Timeout = Convert.ToInt32(QueriesKey.GetValue("Query" + i + ".Timeout", 600).ToString())
							};

							if (Query.Description != String.Empty && Query.SQL != String.Empty) SourceQueries.Add(Query);
						}
					}

					using (RegistryKey ParametersKey = ReportKey.OpenSubKey("Parameters"))
					{
						if (ParametersKey != null)
							foreach (string ParameterName in ParametersKey.GetValueNames())
							{
								// Several values of one parameter are separated by "|".
								List<string> Values = ParametersKey.GetValue(ParameterName, String.Empty).ToString().Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries).ToList();

								if (ParameterName != String.Empty && Values.Count != 0 && !Parameters.ContainsKey(ParameterName)) Parameters.Add(ParameterName, Values);
							}
					}
				}

				Tracing.Default.LogObject(Level.Message, "ReportingServices::Report:ReadFromRegistry:Report read", this);
			}
			catch (Exception Exception) { Tracing.Default.TryLogException("ReportingServices::Report:ReadFromRegistry:Error reading report " + Key, Exception); }
		}

		/// <summary>
		/// Adds the parameters the report itself supplies: &lt;%ReportName%&gt; stands for the
		/// report's name in queries and descriptions, as it does in the pre- and post-processing
		/// arguments. A parameter of that name from the registry or a request is kept.
		/// </summary>
		private void ResolveSpecialParameters()
		{
			if (!Parameters.ContainsKey("ReportName")) Parameters.Add("ReportName", new List<string> { Name });
		}
	}
}

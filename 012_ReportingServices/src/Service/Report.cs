/*
 * Builds one report: each constructor calls ReadFromRegistry and ResolveSpecialParameters, then
 * expands the placeholder templates in SourceQueries into concrete Queries, one per combination of
 * parameter values. Run then optionally starts an external pre-process, executes every query
 * through Database, writes each result set to a file under Reports and caches the table, then
 * optionally starts a post-process. Run mails the collected MailAttachments when mail is enabled
 * and resets RunNow. Parameters is shared state that GetSQLQueries empties and refills while it
 * recurses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Gurock.SmartInspect;
using Microsoft.Win32;
using SharedExtensions;
using Trace;

namespace ReportingServices.Service
{
	public partial class Report
	{
		internal string Name;
		internal readonly string Key;
		internal bool Enabled;
		internal string Type = "1";
		internal string FileName = String.Empty;
		internal bool MailEnabled;
		/// <summary>
		/// Trigger state read by CheckReportSchedule: 1 runs regardless of Enabled, 2 runs only
		/// when Enabled, and other values are reset to 0; Run executes only when it is non-zero and
		/// sets it back to 0.
		/// </summary>
		public int RunNow = 0;
		internal readonly string Group;
		internal string MailServer;
		internal string MailUserName;
		internal string MailPassword;
		internal bool MailSSLEnabled;
		internal int MailServerPort;
		internal string MailSender;
		internal string MailSenderName;
		internal string MailRecipient;
		internal MailPriority MailPriority;
		/// <summary>
		/// Paths of files written by ExecuteQueries; SendReport attaches each one, and Run mails
		/// only when the list is not empty.
		/// </summary>
		internal readonly List<string> MailAttachments = new List<string>();
		internal readonly List<Query> SourceQueries = new List<Query>();
		internal readonly List<Query> Queries = new List<Query>();
		/// <summary>
		/// Each placeholder key maps to its candidate values, and every combination of values
		/// yields its own query.
		/// </summary>
		internal readonly Dictionary<string, List<string>> Parameters = new Dictionary<string, List<string>>();
		internal string ExportFilter;
		internal string ExportFilterParameter;
		internal string PreProcessing;
		internal string PreProcessingArguments;
		internal string PostProcessing;
		internal string PostProcessingArguments;

		/// <summary>
		/// This path has no schedule check: each SQL parameter from the event args becomes a
		/// single-value list before the queries are expanded.
		/// </summary>
		public Report(ReportEventArgs ReportEventArgs)
		{
			Type = ReportEventArgs.Type;
			Key = ReportEventArgs.Name;
			FileName = ReportEventArgs.FileName;

			foreach (KeyValuePair<string, string> Parameter in ReportEventArgs.SQLParameters)
				Parameters.Add(Parameter.Key, new List<string>{Parameter.Value});

			ReadFromRegistry();
			ResolveSpecialParameters();
			// Runs last because it expands SourceQueries against whatever Parameters holds at this
			// point.
			ResolveQueries();
		}
		public Report(string Key, string Group)
		{
			this.Key = Key;
			this.Group = Group;

			ReadFromRegistry();
			// When the schedule check fails, RunNow is 0 and Queries stays empty, so a later Run
			// does nothing and sends no mail.
			if (!CheckReportSchedule()) return;

			ResolveSpecialParameters();
			ResolveQueries();
		}

		public void Run(DatabaseParameters DatabaseParameters)
		{
			if (Enabled && RunNow != 0)
			{
				Tracing.Default.LogSeparator();
				Tracing.Default.LogObject(Level.Message, "ReportingServices::Report:Culture", System.Globalization.CultureInfo.CurrentCulture);

				if (PreProcessing != String.Empty)
					PreAndPostProcessing(true);

				// The handlers are attached only around ExecuteQueries and detached afterwards, so
				// repeated runs do not stack subscriptions.
				DatabaseParameters.ReaderConnection.InfoMessage += SQLDebugOutput;
				DatabaseParameters.WriterConnection.InfoMessage += SQLDebugOutput;

				ExecuteQueries();

				DatabaseParameters.ReaderConnection.InfoMessage -= SQLDebugOutput;
				DatabaseParameters.WriterConnection.InfoMessage -= SQLDebugOutput;

				if (PostProcessing != String.Empty)
					PreAndPostProcessing(false);
			}

			if (Enabled && MailAttachments.Count != 0 && MailEnabled)
				SendReport();

			// Cleared so that a later call does nothing until the report is triggered again.
			RunNow = 0;
		}

		private bool CheckReportSchedule()
		{
			if (RunNow == 1)
			{
				Tracing.Default.LogMessage("ReportingServices::Report:CheckReportSchedule:" + Name + " triggered manually");
				return true;
			}
			if (RunNow == 2 && Enabled)
			{
				Tracing.Default.LogMessage("ReportingServices::Report:CheckReportSchedule:" + Name + " triggered by timer");
				return true;
			}
			RunNow = 0;

			return false;
		}
		private void ResolveQueries()
		{
			foreach (Query Query in SourceQueries)
			{
				try
				{
					Tracing.Default.LogString(Level.Message, "ReportingServices::Report:ResolveQueries:Resolving parameters in query", Query.SQL);
					GetSQLQueries(Query);
				}
				catch (Exception Exception) { Tracing.Default.TryLogException("ReportingServices::Report:ResolveQueries:Error resolving parameters", Exception); }
			}
		}
		/// <summary>
		/// Recursively builds every value combination. It takes the first parameter and removes it,
		/// substitutes each of its values into copies of the query and recurses, and stores the
		/// query once Parameters is empty. Example: {A:[1,2], B:[x]} with SQL "a=&lt;%A%&gt;
		/// b=&lt;%B%&gt;" yields "a=1 b=x" and "a=2 b=x".
		/// </summary>
		private void GetSQLQueries(Query Query)
		{
			try
			{
				if (Parameters.Count == 0)
				{
					// The leaf query's name gets the running count appended, e.g. "Sales" becomes
					// "Sales1", then "Sales2". OriginalName keeps the source name because the
					// recursion never changes Name.
					Query UniqueQuery = new Query 
					{ 
						Name = Query.Name + (Queries.Count + 1),
						OriginalName = Query.Name, 
						Description = Query.Description, 
						SQL = Query.SQL,
						Timeout = Query.Timeout,
						Type = Query.Type
					};
					// The description later becomes a file name, so these characters are stripped.
					// A backslash is kept, so a description such as "Sales\North" writes into a
					// Reports\Sales subfolder, which ExecuteQueries creates.
					UniqueQuery.Description = Regex.Replace(UniqueQuery.Description, @"[?:/*""<>|]", String.Empty);

					if (!Queries.Contains(UniqueQuery))
					{
						Queries.Add(UniqueQuery);
						Tracing.Default.LogObject(Level.Message, "ReportingServices::Report:ResolveQueries:Resolved query", UniqueQuery);
					}
					return;
				}

				// Only the first key is taken. It is removed after the loop has ended, so the
				// dictionary is not modified while it is being enumerated.
				string Key = String.Empty;
				List<string> Values = null;
				foreach (KeyValuePair<string, List<string>> Parameter in Parameters)
				{
					Key = Parameter.Key;
					Values = Parameter.Value;
					break;
				}
				// Removing the key hides it from the deeper calls, so the recursion ends once
				// every key has been substituted.
				Parameters.Remove(Key);

				// The finally block puts the key back even if a deeper call throws, so the next
				// source query sees the full parameter set again.
				try
				{
				if (Values != null)
					foreach (string Value in Values)
					{
						Query ExtendedQuery = new Query 
						{ 
							Name = Query.Name, 
							Description = Query.Description.Replace("<%" + Key + "%>", Value), 
							SQL = Query.SQL.Replace("<%" + Key + "%>", Value),
							Timeout = Query.Timeout,
							Type = Query.Type
						};

						GetSQLQueries(ExtendedQuery);
					}
				}
				finally { Parameters.Add(Key, Values); }
			}
			catch (Exception Exception) { Tracing.Default.TryLogException("ReportingServices::Report:GetSQLQueries:Error resolving parameters", Exception); }
		}

		/// <summary>
		/// Handles each expanded query by type. Query and Procedure results are written to a file
		/// and cached, Statement is executed with no output, and any other type is skipped.
		/// </summary>
		private void ExecuteQueries()
		{
			foreach (Query Query in Queries)
			{
				switch (Query.Type)
				{
					case "Query":
					case "Procedure":
						try
						{
							// Creates the folder for the file, including any subfolders taken from
							// backslashes in the description. A failure here is ignored, and the
							// later write then fails and is logged.
							Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Application.StartupPath, "Reports", Query.Description + ".txt")));
							if (Type == "7j") Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Application.StartupPath, "Reports", "JSON", Query.Description + ".json")));
						}
						catch (Exception) { }
						break;
					case "Statement":
						try
						{
							DatabaseEventArgs SQLStatement = new DatabaseEventArgs(Query.SQL, Query.Timeout, true);
							Tracing.Default.LogSql(Level.Message, "ReportingServices::Report:ExecuteQueries:Executing SQL statement...", Query.SQL);

							SQLStatement.QueryType = "Statement";
							Database.Logging_WriteEntryAdded(DatabaseConnectionType.Master, SQLStatement);
							// Timeout is given in seconds, while WaitOne takes milliseconds, so 30
							// waits 30000 ms.
							if (!SQLStatement.Notifier.WaitOne(Query.Timeout * 1000)) throw new TimeoutException("Operation timed out");

							Tracing.Default.LogMessage("ReportingServices::Report:ExecuteQueries:SQL statement executed");
						}
						catch (Exception Exception) { Tracing.Default.TryLogException("ReportingServices::Report:ExecuteQuery", Exception); }
						// Skips the file-writing code below, because a statement returns no result
						// set.
						continue;
					default:
						continue;
				}

				DatabaseEventArgs SQLQuery = new DatabaseEventArgs(Query.SQL, Query.Timeout, true);
				try
				{
					if (Query.Type == "Query") Tracing.Default.LogSql(Level.Message, "ReportingServices::Report:ExecuteQueries:Executing SQL query...", Query.SQL);
					if (Query.Type == "Procedure") Tracing.Default.LogSql(Level.Message, "ReportingServices::Report:ExecuteQueries:Executing SQL procedure...", Query.SQL);
					Database.Logging_ReadEntryAdded(DatabaseConnectionType.Master, SQLQuery);
					if (!SQLQuery.Notifier.WaitOne(Query.Timeout * 1000)) throw new TimeoutException("Operation timed out");

					DataTable DataTable = new DataTable();
					string Path = null;
					// Type "1" writes one CSV per query, named after its description. Type "7"
					// uses FileName. Type "7j" writes FileName.json under Reports\JSON. For any
					// other type Path stays null, the StreamWriter constructor throws, the catch
					// logs it and nothing is attached.
					if (Type == "1") Path = System.IO.Path.Combine(Application.StartupPath, "Reports", Query.Description + ".csv");
					else if (Type == "7") Path = System.IO.Path.Combine(Application.StartupPath, "Reports", FileName + ".csv");
					else if (Type == "7j") Path = System.IO.Path.Combine(Application.StartupPath, "Reports", "JSON", FileName + ".json");
					if (SQLQuery.DataReader != null) DataTable.Load(SQLQuery.DataReader);
					if (SQLQuery.DataReader != null && Query.Type == "Query") Tracing.Default.LogDataTable(Level.Message, "ReportingServices::Report:ExecuteQueries:SQL query executed: " + Query.SQL.Substring(0, Math.Min(30, Query.SQL.Length)) + "...", DataTable);
					if (SQLQuery.DataReader != null && Query.Type == "Procedure") Tracing.Default.LogDataTable(Level.Message, "ReportingServices::Report:ExecuteQueries:SQL procedure executed: " + Query.SQL.Substring(0, Math.Min(30, Query.SQL.Length)) + "...", DataTable);
					Tracing.Default.LogString(Level.Message, "ReportingServices::Report:ExecuteQueries:Adding result to global cache with id", Name + Query.OriginalName);
					// Keyed by Name plus OriginalName, e.g. "Monthly" and "Sales" give
					// "MonthlySales", so every expansion of one source query uses the same key.
					Globals.ReportsCache.Add(Name + Query.OriginalName, DataTable, DateTimeOffset.MaxValue);
					Tracing.Default.LogString(Level.Message, "ReportingServices::Report:ExecuteQueries:Executing internal export filters", ExportFilter);
					using (StreamWriter StreamWriter = new StreamWriter(Path, false, System.Text.Encoding.UTF8))
					{
						// Uses the first character of the current culture's list separator, e.g.
						// ',' under en-US.
						char ListSeparator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];
						// ExportFilterParameter is wrapped around each header name and field
						// value, and an empty value means no enclosure.
						string FieldEnclosure = ExportFilterParameter;

						// The header is written only for the exact name "InternalCSV". The rows
						// below are written for any filter name that starts with it, so a longer
						// name produces rows with no header.
						if (ExportFilter.Equals("InternalCSV", StringComparison.OrdinalIgnoreCase))
						{
							string Header = DataTable.Columns.Cast<DataColumn>().Aggregate(String.Empty, 
								(Current, Column) => Current + FieldEnclosure + Column.ColumnName + FieldEnclosure + ListSeparator
							);
							Header = Header.TrimEnd(ListSeparator);
							StreamWriter.Write(Header);
							StreamWriter.Write(StreamWriter.NewLine);
						}

						if (ExportFilter.StartsWith("InternalCSV", StringComparison.OrdinalIgnoreCase))
						{
							foreach (DataRow Row in DataTable.Rows)
							{
								string Line = DataTable.Columns.Cast<DataColumn>().Aggregate(String.Empty, 
									(Current, Column) => Current + CsvField(Row[Column] != null ? Row[Column].ToString() : String.Empty, FieldEnclosure, ListSeparator) + ListSeparator
								);
								// TrimEnd strips every trailing separator. Without an enclosure,
								// trailing empty fields therefore disappear too: values a, empty,
								// empty give "a".
								Line = Line.TrimEnd(ListSeparator);
								StreamWriter.Write(Line);
								StreamWriter.Write(StreamWriter.NewLine);
							}
						}

						// Writes only the first column of the first row, and leaves the file empty
						// when there are no rows.
						if (ExportFilter.Equals("Simple", StringComparison.OrdinalIgnoreCase))
						{
							if (DataTable.Rows.Cast<DataRow>().Any())
							{
								StreamWriter.Write(DataTable.Rows[0][0].ToString());
								StreamWriter.Write(StreamWriter.NewLine);
							}
						}
					}
					// Reached only after the writer is disposed and no step has thrown, so only
					// completed files are mailed.
					MailAttachments.Add(Path);
					Tracing.Default.LogString("ReportingServices::Report:ExecuteQueries:Internal export filter executed", Path);
				}
				catch (Exception Exception) { Tracing.Default.TryLogException("ReportingServices::Report:ExecuteQuery", Exception); }
				finally
				{
					// Runs on success and failure alike: the reader is closed and then
					// DataReaderCompleted is set.
					SQLQuery.DataReader?.Close();
					SQLQuery.DataReaderCompleted?.Set();
				}
			}
		}

		/// <summary>
		/// One CSV field: the value inside the enclosure, with the enclosure doubled within it. Without
		/// an enclosure, a value holding the separator, a quote or a line break is put in quotes.
		/// </summary>
		private static string CsvField(string Value, string FieldEnclosure, char ListSeparator)
		{
			// Example with separator ';' and no enclosure: a;b becomes "a;b" in quotes, and say
			// "hi" becomes "say ""hi""" in quotes. With the enclosure ' the value O'Brien becomes
			// 'O''Brien'.
			if (FieldEnclosure.Length == 0 && Value.IndexOfAny(new[] { ListSeparator, '"', '\r', '\n' }) >= 0) FieldEnclosure = "\"";
			return FieldEnclosure.Length == 0 ? Value : FieldEnclosure + Value.Replace(FieldEnclosure, FieldEnclosure + FieldEnclosure) + FieldEnclosure;
		}

		private void SendReport()
		{
			try
			{
				Tracing.Default.LogObject(Level.Message, "ReportingServices::Report:SendReport:Sending report by mail", this);
				using (MailMessage MailMessage = new MailMessage())
				{
				MailAddress MailAddress = new MailAddress(MailSender, MailSenderName);
				MailMessage.Priority = MailPriority.Low;
				MailMessage.From = MailAddress;

				// Recipients are separated by '|' and empty entries are dropped, so "a@x|b@y|"
				// gives two addresses.
				foreach (string MailRecipient in MailRecipient.Split(new[] {"|"}, StringSplitOptions.RemoveEmptyEntries))
					MailMessage.To.Add(MailRecipient);

				MailMessage.Subject = "valdaNo Reporting Services: " + Name;
				MailMessage.Body = "";
				MailMessage.Priority = MailPriority;
				foreach (string MailAttachment in MailAttachments)
				{
					Attachment Attachment = new Attachment(MailAttachment);
					MailMessage.Attachments.Add(Attachment);
				}

				Tracing.Default.LogObject(Level.Message, "ReportingServices::Report:SendReport:Generated mail", MailMessage);

				SmtpClient SMTPClient;
				// Credentials and SSL are applied only when a user name is set. Otherwise only
				// host and port are set.
				if (!String.IsNullOrEmpty(MailUserName)) SMTPClient = new SmtpClient { Host = MailServer, Port = MailServerPort, UseDefaultCredentials = false, Credentials = new NetworkCredential(MailUserName, MailPassword), EnableSsl = MailSSLEnabled };
				else SMTPClient = new SmtpClient {Host = MailServer, Port = MailServerPort};
				// Disposing the message at the end of the outer using also releases the attachment
				// files.
				using (SMTPClient) SMTPClient.Send(MailMessage);
				}

				Tracing.Default.LogObject(Level.Message, "ReportingServices::Report:SendReport:Report sent", this);
			}
			catch (Exception Exception)
			{
				Tracing.Default.TryLogException("ReportingServices::Report:SendReport:Error sending mail", Exception);
				// Failures are also written to the Windows event log under the product name.
				EventLog.WriteEntry(Application.ProductName, Exception.RemoveExceptionPath(), EventLogEntryType.Error, 0);
			}

			Tracing.Default.LeaveMethod(Level.Verbose, this, "ReportingServices::Report:SendReport");
		}
		/// <summary>
		/// true runs the pre-processing program and false runs the post-processing program.
		/// </summary>
		private void PreAndPostProcessing(bool PreOrPostProcessing)
		{
			string Type = PreOrPostProcessing ? "PreProcessing" : "PostProcessing";
			Tracing.Default.EnterMethod(Level.Verbose, this, @"ReportingServices::Report:" + Type);

			try
			{
				foreach (KeyValuePair<string, List<string>> Parameter in Parameters)
				{
					// Each placeholder is replaced with the first value of its parameter. The
					// result is stored back into the field, so the placeholders are gone for any
					// later call on this object.
					if (PreOrPostProcessing) PreProcessingArguments = PreProcessingArguments.Replace("<%" + Parameter.Key + "%>", Parameter.Value[0]);
					else PostProcessingArguments = PostProcessingArguments.Replace("<%" + Parameter.Key + "%>", Parameter.Value[0]);
				}
				// <%ReportName%> is replaced only in this local copy, and the field keeps it.
				var ProcessParameters = PreOrPostProcessing ? PreProcessingArguments.Replace("<%ReportName%>", Name) : PostProcessingArguments.Replace("<%ReportName%>", Name);

				Process Process = new Process
				{
					StartInfo =
					{
						FileName = PreOrPostProcessing ? PreProcessing : PostProcessing,
						Arguments = ProcessParameters,
						UseShellExecute = false,
						LoadUserProfile = true
					}
				};

				Tracing.Default.LogObject(Level.Message, "ReportingServices::Report:" + Type + " process started", Process.StartInfo);

				Process.Start();
				// Waits at most 60 seconds. A process still running after that is killed below.
				Process.WaitForExit(60000);

				Tracing.Default.LogObject(Level.Message, "ReportingServices::Report:" + Type + " process status", Process);

				if (Process.HasExited)
				{
					if (Process.ExitCode == 0) Tracing.Default.LogMessage("ReportingServices::Report:" + Type + " process finished");
					else Tracing.Default.LogMessage("ArchiveServer::TransferFiles:ReportingServices::Report:" + Type + " finished with error");
				}
				else
				{
					Tracing.Default.LogMessage("ReportingServices::Report:" + Type + "is still running, terminate process");
					Process.Kill();
				}

				// Reached only when nothing above has thrown.
				Process.Dispose();
			}
			catch (Exception Exception)
			{
				Tracing.Default.TryLogException("ReportingServices::Report:PreProcessing:Error executing" + Type, Exception);
				EventLog.WriteEntry(Application.ProductName, Exception.RemoveExceptionPath(), EventLogEntryType.Error, 0);
			}
		}
		/// <summary>
		/// Each ODBC message with a native error above 0 throws, which stops processing the
		/// remaining messages. The other messages are only logged.
		/// </summary>
		void SQLDebugOutput(object sender, OdbcInfoMessageEventArgs e)
		{
			foreach (OdbcError SQLInfo in e.Errors)
			{
				if (SQLInfo.NativeError > 0) throw new Exception(SQLInfo.Message);
				Tracing.Default.LogString(Level.Message, "ReportingServices::Report:ExecuteQueries:SQL run command message", SQLInfo.Message);
			}
		}

		public override string ToString()
		{
			return "Key: '" + Key + "', Name: " + Name;
		}
	}
}

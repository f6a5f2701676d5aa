/*
 * Builds and runs one configured report. The constructor loads settings through ReadFromRegistry
 * and, when RunNow marks an accepted trigger, expands each source query into one concrete query
 * per combination of parameter values. Run executes those queries in order, between optional pre-
 * and post-processing programs. Each result table is cached and written as a CSV in the Reports
 * folder beside the executable, and its path is collected. Afterwards the collected CSVs are
 * mailed if mail is enabled, and RunNow returns to zero.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Runtime;
using System.Security;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Data.Odbc;
using System.Data.SqlClient;
using Microsoft.Win32;
using SharedExtensions;
using Gurock.SmartInspect;
using Trace;

namespace ReportingServices
{
  public partial class Report
  {
    /// <summary>
    /// Report name; it prefixes cache keys, ends the mail subject and replaces &lt;%ReportName%&gt;
    /// in process arguments.
    /// </summary>
    private string Name;
    /// <summary>
    /// Paths of CSV files written by ExecuteQueries; SendReport attaches each one, and Run mails
    /// only when the list is not empty.
    /// </summary>
    private readonly List<string> MailAttachments = new List<string>();
    private readonly string Key;
    /// <summary>
    /// Templates whose SQL and Description may hold &lt;%Key%&gt; placeholders; ResolveQueries
    /// expands each into Queries.
    /// </summary>
    private readonly List<Query> SourceQueries = new List<Query>();
    /// <summary>
    /// Concrete queries after substitution, kept free of duplicates under Query equality (same SQL,
    /// type and timeout).
    /// </summary>
    private readonly List<Query> Queries = new List<Query>();
    /// <summary>
    /// Maps a placeholder name to its candidate values. GetSQLQueries removes and restores keys
    /// while it recurses, and the processing arguments use only the first value of each.
    /// </summary>
    private readonly Dictionary<string, List<string>> Parameters = new Dictionary<string, List<string>>();

    public Report(string Key, string Group)
    {
      this.Key = Key;
      this.Group = Group;

      ReadFromRegistry();

      // Queries are resolved only for a run the check accepts. Otherwise Queries stays empty and
      // RunNow is zero, so Run does nothing but the mail check.
      if (CheckReportSchedule())
      {
        ResolveSpecialParameters();
        ResolveQueries();
      }
    }

    private bool Enabled;
    private bool MailEnabled;
    /// <summary>
    /// Trigger code: 1 is a manual run, 2 a timer run, and anything else no run.
    /// CheckReportSchedule and Run reset it to 0.
    /// </summary>
    public int RunNow;
    private readonly string Group;
    private string MailServer;
    private string MailUserName;
    private string MailPassword;
    private bool MailSSLEnabled;
    private int MailServerPort;
    private string MailSender;
    private string MailSenderName;
    private string MailRecipient;
    private MailPriority MailPriority;
    private string ExportFilter;
    private string ExportFilterParameter;
    private string PreProcessing;
    private string PreProcessingArguments;
    private string PostProcessing;
    private string PostProcessingArguments;

    /// <summary>
    /// Runs in a fixed order: pre-processing program, queries with server messages traced,
    /// post-processing program, then mail. Every step except mail needs both Enabled and a nonzero
    /// RunNow.
    /// </summary>
    public void Run(DatabaseParameters DatabaseParameters)
    {
      if (Enabled && RunNow != 0)
      {
        Trace.Tracing.Default.LogSeparator();
        Trace.Tracing.Default.LogObject(Level.Message, "ReportingServices::Report:Culture", CultureInfo.CurrentCulture);

        if (PreProcessing != string.Empty) PreAndPostProcessing(true);

        // The handler is attached only for the query phase and removed afterwards, so it is not
        // left on connections passed in from outside.
        DatabaseParameters.ReaderConnection.InfoMessage += SQLDebugOutput;
        DatabaseParameters.WriterConnection.InfoMessage += SQLDebugOutput;

        ExecuteQueries();

        DatabaseParameters.ReaderConnection.InfoMessage -= SQLDebugOutput;
        DatabaseParameters.WriterConnection.InfoMessage -= SQLDebugOutput;

        if (PostProcessing != string.Empty) PreAndPostProcessing(false);
      }

      // Mailing sits outside the RunNow check, so it depends only on Enabled, MailEnabled and at
      // least one collected CSV path.
      if (Enabled && MailAttachments.Count != 0 && MailEnabled) SendReport();

      RunNow = 0;
    }

    /// <summary>
    /// With RunNow 2 and Enabled false, control falls to the default branch, which sets RunNow to 0
    /// and returns false. RunNow 1 is accepted even when the report is disabled.
    /// </summary>
    private bool CheckReportSchedule()
    {
      switch (RunNow)
      {
          case 1:
          Trace.Tracing.Default.LogMessage("ReportingServices::Report:CheckReportSchedule:" + Name + " triggered manually");
          break;

          case 2 when Enabled:
          Trace.Tracing.Default.LogMessage("ReportingServices::Report:CheckReportSchedule:" + Name + " triggered by timer");
          break;

          default:
        RunNow = 0;
        return false;
      }

      return true;
    }

    /// <summary>
    /// Each source query is expanded on its own; an error in one is logged and the rest still
    /// resolve.
    /// </summary>
    private void ResolveQueries()
    {
      foreach (Query SourceQuery in SourceQueries)
      {
        try
        {
          Trace.Tracing.Default.LogString(Level.Message, "ReportingServices::Report:ResolveQueries:Resolving parameters in query", SourceQuery.SQL);
          GetSQLQueries(SourceQuery);
        }
        catch (Exception Ex)
        {
          Trace.Tracing.Default.TryLogException("ReportingServices::Report:ResolveQueries:Error resolving parameters", Ex);
        }
      }
    }

    /// <summary>
    /// Recursively builds one query per combination of parameter values. It takes one parameter
    /// out, substitutes each of its values into SQL and Description, recurses on the rest, and adds
    /// a leaf when none remain. For example, Region [N, S] and Site [A, B] turn source query Sales
    /// into four leaves.
    /// </summary>
    private void GetSQLQueries(Query Query)
    {
      try
      {
        // Leaf case: every placeholder has been substituted. The name suffix counts all queries
        // resolved so far across source queries, so if Queries already holds three, the next leaf
        // is Sales4, while OriginalName keeps Sales.
        if (Parameters.Count == 0)
        {
          Query NewQuery = new Query()
          {
            Name = Query.Name + (Queries.Count + 1),
            OriginalName = Query.Name,
            Description = Query.Description,
            SQL = Query.SQL,
            Timeout = Query.Timeout,
            Type = Query.Type,
          };

          // Description becomes the CSV file name, so the characters ? : / * " < > | are stripped
          // from it.
          NewQuery.Description = Regex.Replace(NewQuery.Description, "[?:/*\"<>|]", "");

          // Contains uses Query equality. If a placeholder is absent from the SQL, several values
          // yield the same SQL, type and timeout, and only the first such leaf is kept.
          if (Queries.Contains(NewQuery) == false)
          {
            Queries.Add(NewQuery);
            Trace.Tracing.Default.LogObject(Level.Message, "ReportingServices::Report:ResolveQueries:Resolved query", NewQuery);
          }
        }
        else
        {
          string Key = string.Empty;
          List<string> Value = null;

          // Only the first entry in the dictionary's enumeration order is taken; the loop breaks
          // at once.
          foreach (KeyValuePair<string, List<string>> Parameter in Parameters)
          {
            Key = Parameter.Key;
            Value = Parameter.Value;
            break;
          }

          // Removing the key gives each recursion level one parameter fewer, which ends the
          // recursion.
          Parameters.Remove(Key);

          try
          {
            // A null or empty value list produces no leaf for this source query.
            if (Value != null)
            {
              foreach (string SubValue in Value)
              {
                Query NewQuery = new Query
                {
                  Name = Query.Name,
                  Description = Query.Description.Replace("<%" + Key + "%>", SubValue),
                  SQL = Query.SQL.Replace("<%" + Key + "%>", SubValue),
                  Timeout = Query.Timeout,
                  Type = Query.Type
                };

                GetSQLQueries(NewQuery);
              }
            }
          }
          finally
          {
            // Restoring the key in finally leaves Parameters whole for sibling branches, later
            // source queries and PreAndPostProcessing.
            Parameters.Add(Key, Value);
          }
        }
      }
      catch (Exception Ex)
      {
        Trace.Tracing.Default.TryLogException("ReportingServices::Report:GetSQLQueries:Error resolving parameters", Ex);
      }
    }

    /// <summary>
    /// Dispatches on Type. Query and Procedure take the read path and produce a CSV, Statement
    /// takes the write path with no output, and any other type is skipped.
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
              // The .txt path only serves to derive the Reports directory. A failure to create it
              // is ignored here and surfaces when the CSV is opened below, where it is logged.
              string File = Path.Combine(Application.StartupPath, "Reports", Query.Description + ".txt");
              // Both types write a CSV, so both create the Reports directory here.
              Directory.CreateDirectory(Path.GetDirectoryName(File));
            }
            catch (Exception)
            {
            }

            DatabaseEventArgs DatabaseEventArgs = new DatabaseEventArgs(Query.SQL, Query.Timeout, true);

            try
            {
              if (Query.Type == "Query") Trace.Tracing.Default.LogSql(Level.Message, "ReportingServices::Report:ExecuteQueries:Executing SQL query...", Query.SQL);
              if (Query.Type == "Procedure") Trace.Tracing.Default.LogSql(Level.Message, "ReportingServices::Report:ExecuteQueries:Executing SQL procedure...", Query.SQL);

              Database.Logging_ReadEntryAdded(DatabaseConnectionType.Master, DatabaseEventArgs);
              // Waits on Notifier for Timeout seconds. If it is not signalled in time, the
              // TimeoutException is caught below, so no CSV is written or attached for this query.
              if (!DatabaseEventArgs.Notifier.WaitOne(Query.Timeout * 1000)) throw new System.TimeoutException("Operation timed out");

              DataTable DataTable = new DataTable();

              string Csv = Path.Combine(Application.StartupPath, "Reports", Query.Description + ".csv");

              // With no reader the table stays empty, but it is still cached and written out.
              if (DatabaseEventArgs.DataReader != null) DataTable.Load(DatabaseEventArgs.DataReader);
              if (DatabaseEventArgs.DataReader != null && Query.Type == "Query") Trace.Tracing.Default.LogDataTable(Level.Message, "ReportingServices::Report:ExecuteQueries:SQL query exectued: " + Query.SQL.Substring(0, Math.Min(30, Query.SQL.Length)) + "...", DataTable);
              if (DatabaseEventArgs.DataReader != null && Query.Type == "Procedure") Trace.Tracing.Default.LogDataTable(Level.Message, "ReportingServices::Report:ExecuteQueries:SQL procedure exectued: " + Query.SQL.Substring(0, Math.Min(30, Query.SQL.Length)) + "...", DataTable);

              Trace.Tracing.Default.LogString(Level.Message, "ReportingServices::Report:ExecuteQueries:Adding result to global cache with id", Name + Query.OriginalName);
              // The key is the report Name plus OriginalName, so every expansion of the same
              // source query uses the same key.
              Globals.ReportsCache.Add(Name + Query.OriginalName, DataTable, DateTimeOffset.MaxValue);

              Trace.Tracing.Default.LogString(Level.Message, "ReportingServices::Report:ExecuteQueries:Executing internal export filters", ExportFilter);
              // The CSV is overwritten on each run and encoded as UTF-8.
              using (StreamWriter Writer = new StreamWriter(Csv, false, Encoding.UTF8))
              {
                // The separator follows the current culture, for example ',' under en-US and ';'
                // under de-DE.
                char ListSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];
                // Wraps every field; CsvField escapes the values.
                string FieldEnclosure = ExportFilterParameter;

                // Only the exact filter name InternalCSV writes a header row; its column names are
                // wrapped in the enclosure without passing through CsvField.
                if (ExportFilter.Equals("InternalCSV", StringComparison.OrdinalIgnoreCase))
                {
                  string Header = DataTable.Columns.Cast<DataColumn>().Aggregate(string.Empty, (Current, Column) => Current + FieldEnclosure + Column.ColumnName + FieldEnclosure + ListSeparator);

                  // TrimEnd removes the separator appended after the last column.
                  Header = Header.TrimEnd(ListSeparator);
                  Writer.Write(Header);
                  Writer.Write(Writer.NewLine);
                }

                // Any filter name beginning with InternalCSV writes data rows. Any other filter
                // leaves the file empty, though it is still attached.
                if (ExportFilter.StartsWith("InternalCSV", StringComparison.OrdinalIgnoreCase))
                {
                  foreach (DataRow Row in DataTable.Rows)
                  {
                    // A DBNull cell becomes an empty string through ToString before CsvField
                    // encloses it.
                    string Line = DataTable.Columns.Cast<DataColumn>().Aggregate(string.Empty, (Current, Column) => Current + CsvField(Row[Column].ToString(), FieldEnclosure, ListSeparator) + ListSeparator);

                    Line = Line.TrimEnd(ListSeparator);
                    Writer.Write(Line);
                    Writer.Write(Writer.NewLine);
                  }
                }
              }

              // The path is collected only after the file has been written without error.
              MailAttachments.Add(Csv);
              Trace.Tracing.Default.LogString("ReportingServices::Report:ExecuteQueries:Internal export filter executed", Csv);
            }
            catch (Exception Ex)
            {
              Trace.Tracing.Default.TryLogException("ReportingServices::Report:ExecuteQuery", Ex);
            }
            finally
            {
              // The reader is closed and DataReaderCompleted set even after a timeout or failure,
              // releasing any wait on that event.
              DatabaseEventArgs.DataReader?.Close();
              DatabaseEventArgs.DataReaderCompleted?.Set();
            }

            continue;
          case "Statement":
            try
            {
              // Statement requests are marked through QueryType and sent through the write entry;
              // nothing is read, cached or exported.
              DatabaseEventArgs = new DatabaseEventArgs(Query.SQL, Query.Timeout, true);
              Trace.Tracing.Default.LogSql(Level.Message, "ReportingServices::Report:ExecuteQueries:Executing SQL statement...", Query.SQL);

              DatabaseEventArgs.QueryType = "Statement";

              Database.Logging_WriteEntryAdded(DatabaseConnectionType.Master, DatabaseEventArgs);
              if (!DatabaseEventArgs.Notifier.WaitOne(Query.Timeout * 1000)) throw new System.TimeoutException("Operation timed out");

              Trace.Tracing.Default.LogMessage("ReportingServices::Report:ExecuteQueries:SQL statement executed");
            }
            catch (Exception Ex)
            {
              Trace.Tracing.Default.TryLogException("ReportingServices::Report:ExecuteQuery", Ex);
            }

            break;
        }
      }
    }

    /// <summary>
    /// One CSV field: the value inside the enclosure, with the enclosure doubled within it. Without
    /// an enclosure, a value holding the separator, a quote or a line break is put in quotes.
    /// </summary>
    private static string CsvField(string Value, string FieldEnclosure, char ListSeparator)
    {
      // Example with enclosure '"': the value He said "hi" is written with each inner quote
      // doubled and the whole value wrapped in quotes. With no enclosure and separator ';', the
      // value a;b gets quotes, while ab stays as it is.
      if (FieldEnclosure.Length == 0 && Value.IndexOfAny(new[] { ListSeparator, '"', '\r', '\n' }) >= 0) FieldEnclosure = "\"";
      return FieldEnclosure.Length == 0 ? Value : FieldEnclosure + Value.Replace(FieldEnclosure, FieldEnclosure + FieldEnclosure) + FieldEnclosure;
    }

    /// <summary>
    /// Builds and sends one mail holding every collected CSV. Any failure is logged and written to
    /// the Windows event log, and the report carries on.
    /// </summary>
    private void SendReport()
    {
      MailMessage Mail = new MailMessage();
      SmtpClient Sendmail = null;

      try
      {
        Trace.Tracing.Default.LogObject(Level.Message, "ReportingServices::Report:SendReport:Sending report by mail", this);

        MailAddress Sender = new MailAddress(MailSender, MailSenderName);

        Mail.Priority = MailPriority.Low;

        Mail.From = Sender;

        // Recipients are separated by '|'; empty pieces from doubled or trailing bars are dropped.
        foreach (string Recipient in MailRecipient.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries)) Mail.To.Add(Recipient);

        Mail.Subject = "valdaNo Reporting Services: " + Name;
        Mail.Body = string.Empty;

        Mail.Priority = MailPriority;
        foreach (string MailAttachment in MailAttachments)
        {
          Attachment Attachment = new Attachment(MailAttachment);
          Mail.Attachments.Add(Attachment);
        }

        Trace.Tracing.Default.LogObject(Level.Message, "ReportingServices::Report:SendReport:Generated mail", Mail);

        // Credentials and SSL are applied only when a user name is set; otherwise the client keeps
        // its defaults, so EnableSsl stays false.
        Sendmail = !string.IsNullOrEmpty(MailUserName) ? new SmtpClient
        {
          Host = MailServer, 
          Port = MailServerPort, 
          UseDefaultCredentials = false, 
          Credentials = new NetworkCredential(MailUserName, MailPassword), 
          EnableSsl = MailSSLEnabled
        } : new SmtpClient 
        {
          Host = MailServer, 
          Port = MailServerPort
        };

        Sendmail.Send(Mail);
        Trace.Tracing.Default.LogObject(Level.Message, "ReportingServices::Report:SendReport:Report sent", this);
      }
      catch (Exception Ex)
      {
        Trace.Tracing.Default.TryLogException("ReportingServices::Report:SendReport:Error sending mail", Ex);
        EventLog.WriteEntry(Application.ProductName, Ex.RemoveExceptionPath(), EventLogEntryType.Error);
      }
      finally
      {
        // Disposing the message also disposes its attachments, which releases the CSV files they
        // opened.
        Mail.Dispose();
        Sendmail?.Dispose();
      }

      Trace.Tracing.Default.LeaveMethod(Level.Verbose, this, "ReportingServices::Report:SendReport");
    }

    /// <summary>
    /// Runs the pre-processing program when the flag is true and the post-processing program when
    /// it is false, waiting up to 60 seconds.
    /// </summary>
    private void PreAndPostProcessing(bool PreOrPostProcessing)
    {
      string HistoryType = PreOrPostProcessing ? "PreProcessing" : "PostProcessing";

      Trace.Tracing.Default.EnterMethod(Level.Verbose, this, "ReportingServices::Report:" + HistoryType);

      try
      {
        foreach (KeyValuePair<string, List<string>> Parameter in Parameters)
        {
          // Each <%Key%> takes the first value of its parameter, and the result is written back
          // into the field itself. A null or empty value list throws and is logged below, so no
          // program starts.
          if (PreOrPostProcessing) PreProcessingArguments = PreProcessingArguments.Replace("<%" + Parameter.Key + "%>", Parameter.Value[0]);
          else PostProcessingArguments = PostProcessingArguments.Replace("<%" + Parameter.Key + "%>", Parameter.Value[0]);
        }

        // Example: arguments -r <%ReportName%> with Name Daily become -r Daily.
        string Arguments = PreOrPostProcessing ? PreProcessingArguments.Replace("<%ReportName%>", Name) : PostProcessingArguments.Replace("<%ReportName%>", Name);

        // With UseShellExecute false, FileName is started directly as a program rather than
        // through the shell.
        Process ProcessExecution = new Process
        {
          StartInfo =
          {
            FileName = PreOrPostProcessing ? PreProcessing : PostProcessing,
            Arguments = Arguments,
            UseShellExecute = false,
            LoadUserProfile = true
          }
        };

        Trace.Tracing.Default.LogObject(Level.Message, "ReportingServices::Report:" + HistoryType + " process started", ProcessExecution.StartInfo);
        ProcessExecution.Start();
        ProcessExecution.WaitForExit(60000);

        Trace.Tracing.Default.LogObject(Level.Message, "ReportingServices::Report:" + HistoryType + " process status", ProcessExecution);

        // A nonzero exit code is only logged and does not stop the report; a program still running
        // after 60 seconds is killed.
        if (ProcessExecution.HasExited)
        {
          if (ProcessExecution.ExitCode == 0)
            Trace.Tracing.Default.LogMessage("ReportingServices::Report:" + HistoryType + " process finished");
          else
            Trace.Tracing.Default.LogMessage("ArchiveServer::TransferFiles:ReportingServices::Report:" + HistoryType + " finished with error");
        }
        else
        {
          Trace.Tracing.Default.LogMessage("ReportingServices::Report:" + HistoryType + "is still running, terminate process");
          ProcessExecution.Kill();
        }

        ProcessExecution.Dispose();
      }
      catch (Exception Ex)
      {
        Trace.Tracing.Default.TryLogException("ReportingServices::Report:PreProcessing:Error executing" + HistoryType, Ex);
        EventLog.WriteEntry(Application.ProductName, Ex.RemoveExceptionPath(), EventLogEntryType.Error);
      }
    }

    /// <summary>
    /// Traces each message from the ODBC connection. A positive native error code is thrown instead
    /// of logged, so later messages in the same event are not traced.
    /// </summary>
    private void SQLDebugOutput(object sender, OdbcInfoMessageEventArgs e)
    {
      foreach (OdbcError Error in e.Errors)
      {
        if (Error.NativeError > 0) throw new Exception(Error.Message);

        Trace.Tracing.Default.LogString(Level.Message, "ReportingServices::Report:ExecuteQueries:SQL run command message", Error.Message);
      }
    }

    public override string ToString()
    {
      return "Key: '" + Key + "', Name: " + Name;
    }
  }
}

namespace ReportingServices
{
    using System;
    using System.Collections.Concurrent;
    using System.Data;
    using System.Data.Odbc;
    using System.Threading;

    using Gurock.SmartInspect;
    using Trace;


    /// <summary>
    /// The two ODBC connections of one database: queries are read on the first, statements are
    /// written on the second.
    /// </summary>
    public class DatabaseParameters
    {
        public readonly OdbcConnection ReaderConnection;
        public readonly OdbcConnection WriterConnection;

        public DatabaseParameters(string ConnectionString)
        {
            ReaderConnection = new OdbcConnection(ConnectionString);
            WriterConnection = new OdbcConnection(ConnectionString);
        }
    }


    /// <summary>
    /// One request to a database worker. The worker sets Notifier when the request is done; for a
    /// query DataReader then holds the result (null after a failure), and the worker waits for
    /// DataReaderCompleted before it takes the next request on that connection.
    /// </summary>
    public class DatabaseEventArgs : EventArgs
    {
        public readonly string SQL;
        public readonly int Timeout;
        public string QueryType = "Query";
        public readonly ManualResetEvent Notifier = new ManualResetEvent(false);
        public IDataReader DataReader;
        /// <summary>
        /// Null when the caller does not read a result.
        /// </summary>
        public readonly ManualResetEvent DataReaderCompleted;

        public DatabaseEventArgs(string SQL, int Timeout, bool ReadsResult)
        {
            this.SQL = SQL;
            this.Timeout = Timeout;
            DataReaderCompleted = ReadsResult ? new ManualResetEvent(false) : null;
        }
    }


    public static class Database
    {
        private static DatabaseParameters Parameters;
        private static BlockingCollection<DatabaseEventArgs> ReadEntries;
        private static BlockingCollection<DatabaseEventArgs> WriteEntries;

        /// <summary>
        /// Starts the reader and the writer worker of the Master connection.
        /// </summary>
        public static void Start(DatabaseParameters DatabaseParameters)
        {
            Parameters = DatabaseParameters;
            ReadEntries = new BlockingCollection<DatabaseEventArgs>();
            WriteEntries = new BlockingCollection<DatabaseEventArgs>();

            BlockingCollection<DatabaseEventArgs> Reads = ReadEntries, Writes = WriteEntries;
            new Thread(() => Execute(Reads, DatabaseParameters.ReaderConnection, "Reader")) { IsBackground = true, Name = "Database reader" }.Start();
            new Thread(() => Execute(Writes, DatabaseParameters.WriterConnection, "Writer")) { IsBackground = true, Name = "Database writer" }.Start();
        }

        public static void Stop()
        {
            ReadEntries?.CompleteAdding();
            WriteEntries?.CompleteAdding();
        }

        public static void Logging_ReadEntryAdded(DatabaseConnectionType DatabaseConnectionType, DatabaseEventArgs DatabaseEventArgs)
        {
            if (ReadEntries == null) throw new InvalidOperationException("Database " + DatabaseConnectionType + " has not been started");
            ReadEntries.Add(DatabaseEventArgs);
        }

        public static void Logging_WriteEntryAdded(DatabaseConnectionType DatabaseConnectionType, DatabaseEventArgs DatabaseEventArgs)
        {
            if (WriteEntries == null) throw new InvalidOperationException("Database " + DatabaseConnectionType + " has not been started");
            WriteEntries.Add(DatabaseEventArgs);
        }

        /// <summary>
        /// Worker of one ReportParameters: runs the reports queued for its report type, handing
        /// ReportGenerator requests to the ReportGenerator.
        /// </summary>
        public static void ExecuteReporting(object State)
        {
            ReportParameters ReportParameters = (ReportParameters)State;

            while (true)
            {
                ReportParameters.ExecutionThreadEvent.WaitOne();

                ReportEventArgs ReportEventArgs;
                while (ReportParameters.ExecutionQueue.TryDequeue(out ReportEventArgs))
                {
                    try
                    {
                        if (ReportEventArgs.Arguments.Count != 0) ReportEventArgs.Result = ReportGenerator.ParametersConfiguration.Toolbox.GenerateReport(ReportEventArgs.Arguments);
                        else new Service.Report(ReportEventArgs).Run(Parameters);
                    }
                    catch (Exception Ex)
                    {
                        Tracing.Default.TryLogException("ReportingServices::Database:ExecuteReporting:" + ReportParameters.ReportType, Ex);
                        ReportEventArgs.Result = RESULT.Error.ToString();
                    }
                    finally
                    {
                        ReportEventArgs.Completed.Set();
                    }
                }
            }
        }

        private static void Execute(BlockingCollection<DatabaseEventArgs> Entries, OdbcConnection Connection, string Worker)
        {
            foreach (DatabaseEventArgs Entry in Entries.GetConsumingEnumerable())
            {
                OdbcCommand Command = null;

                try
                {
                    if (Connection.State != ConnectionState.Open)
                    {
                        Connection.Close();
                        Connection.Open();
                    }

                    Command = new OdbcCommand(Entry.SQL, Connection) { CommandTimeout = Entry.Timeout };

                    if (Entry.QueryType == "Statement" || Entry.DataReaderCompleted == null)
                    {
                        Command.ExecuteNonQuery();
                        Entry.Notifier.Set();
                    }
                    else
                    {
                        Entry.DataReader = Command.ExecuteReader();
                        Entry.Notifier.Set();
                        // The connection stays busy until the caller has read the result.
                        Entry.DataReaderCompleted.WaitOne();
                    }
                }
                catch (Exception Ex)
                {
                    Tracing.Default.TryLogException("ReportingServices::Database:" + Worker, Ex);
                    Entry.Notifier.Set();
                }
                finally
                {
                    Command?.Dispose();
                }
            }

            Connection.Close();
        }
    }
}

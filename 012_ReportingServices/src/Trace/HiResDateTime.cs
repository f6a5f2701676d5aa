/*
 * Tracing helpers log database exceptions with their error codes, and record when threads enter
 * and leave.
 */
namespace Trace
{
    using System;
    using System.Data.Odbc;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Collections.Concurrent;

    using SharedExtensions;
    using Gurock.SmartInspect;

    /// <summary>
    /// HiResDateTime adds Stopwatch time to a wall-clock base.
    /// </summary>
    public static class TracingExtensionMethods
    {
        /// <summary>
        /// Maps a thread name and managed thread id to the time that thread was entered.
        /// </summary>
        public static readonly ConcurrentDictionary<Tuple<string, int>, string> ThreadTable = new ConcurrentDictionary<Tuple<string, int>, string>();

        /// <summary>
        /// Returns true, without logging, when any error carries one of the listed codes. Otherwise
        /// it logs and returns false, including when logging itself throws.
        /// </summary>
        public static bool TryLogException(this Session Session, string Message, Exception e)
        {
            try
            {
                if (e is OdbcException)
                {
                    var Exc = e as OdbcException;
                    var ErrorCodes = new System.Collections.Generic.List<string>();
                    var SQLStates = new System.Collections.Generic.List<string>();

                    foreach (OdbcError odbcError in Exc.Errors)
                    {
                        ErrorCodes.Add(odbcError.NativeError.ToString());
                        SQLStates.Add(odbcError.SQLState);
                    }

                    // The check runs on the text form of NativeError, so it must match the number
                    // exactly.
                    if (ErrorCodes.ContainsOneOf("2714", "2705", "1913", "1779", "1750", "1781")) return true;

                    // For example, errors 208 and 4104 append " ErrorCodes: 208;4104 SQLStates: "
                    // and then the states.
                    Message += " ErrorCodes: " + String.Join(";", ErrorCodes.ToArray()) + " SQLStates: " + String.Join(";", SQLStates.ToArray());
                    Session.LogException(Message, e);
                }

                else if (e is System.Data.SqlClient.SqlException)
                {
                    var Exc = e as System.Data.SqlClient.SqlException;
                    var ErrorCodes = new System.Collections.Generic.List<string>();
                    var SQLStates = new System.Collections.Generic.List<string>();

                    foreach (System.Data.SqlClient.SqlError sqlError in Exc.Errors)
                    {
                        ErrorCodes.Add(sqlError.Number.ToString());
                        SQLStates.Add(sqlError.State.ToString());
                    }

                    if (ErrorCodes.ContainsOneOf("2714", "2705", "1913", "1779", "1750", "1781")) return true;

                    Message += " ErrorCodes: " + String.Join(";", ErrorCodes.ToArray()) + " SQLStates: " + String.Join(";", SQLStates.ToArray());
                    Session.LogException(Message, e);
                }

                else
                    Session.LogException(Message, e);
            }
            catch (Exception)
            { }

            return false;
        }

        public static void EnterThreadEx(this Session session, Level level, string threadName)
        {
            // Entry times are kept only at Verbose or Debug level, so at other levels ThreadTable
            // stays empty.
            if (Tracing.Default.Level.IsOneOf(Level.Verbose, Level.Debug))
            {
                var t = new Tuple<string, int>(threadName, Thread.CurrentThread.ManagedThreadId);
                ThreadTable[t] = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss.fff");
            }

            // A null session still records the entry time above, then skips the SmartInspect call.
            session?.EnterThread(level, threadName);
        }

        /// <summary>
        /// Removes the entry that EnterThreadEx added, which only matches when called on the same
        /// thread with the same name.
        /// </summary>
        public static void LeaveThreadEx(this Session session, Level level, string threadName)
        {
            if (Tracing.Default.Level.IsOneOf(Level.Verbose, Level.Debug))
            {
                var t = new Tuple<string, int>(threadName, Thread.CurrentThread.ManagedThreadId);
                string DateTime;
                ThreadTable.TryRemove(t, out DateTime);
            }

            session?.LeaveThread(level, threadName);
        }
    }


    /// <summary>
    /// Gives DateTime values finer than the system clock by adding Stopwatch ticks to a start time.
    /// </summary>
    public class HiResDateTime
    {
        DateTime StartTime { get; set; }
        Stopwatch StopWatch { get; set; }

        public HiResDateTime()
        {
            StartTime = DateTime.Now;
            StopWatch = Stopwatch.StartNew();
        }

        public DateTime Now
        {
            get
            {
                // Re-bases when the clock is more than 10 seconds past or before StartTime. With
                // StartTime 12:00:00, a read at 12:00:11 resets the base to 12:00:11, so drift
                // never builds up beyond one window.
                if (DateTime.Now.AddSeconds(-10) > StartTime || DateTime.Now.AddSeconds(10) < StartTime)
                {
                    StartTime = DateTime.Now;
                    StopWatch = Stopwatch.StartNew();
                }

                // The result is the start time plus the Stopwatch's elapsed ticks.
                return StartTime.AddTicks(StopWatch.Elapsed.Ticks);
            }
        }
    }
}

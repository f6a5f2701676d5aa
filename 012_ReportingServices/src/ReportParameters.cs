/*
 * Groups the per-report-type parts: a background worker thread, a queue of report events and an
 * auto-reset signal.
 */
namespace ReportingServices
{
    using System.Threading;

    using Extensions;


    public class ReportParameters
    {
        public readonly ReportType ReportType;

        /// <summary>
        /// The thread runs Database.ExecuteReporting but is not started here, and as a background
        /// thread it won't keep the process alive.
        /// </summary>
        public readonly Thread ExecutionThread = new Thread(Database.ExecuteReporting) { IsBackground = true };

        public readonly ConcurrentQueueEx<ReportEventArgs> ExecutionQueue = new ConcurrentQueueEx<ReportEventArgs>();

        public readonly AutoResetEvent ExecutionThreadEvent = new AutoResetEvent(false);


        public ReportParameters(ReportType reportType)
        {
            this.ReportType = reportType;
        }
    }
}

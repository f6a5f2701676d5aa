/*
 * Bundles a task's id, name and report type with a session id, a FirstDay to LastDay date span and
 * a Groupierung string.
 */
using System;

namespace ReportingConfig.UI.MessengerArgs
{
    public class ExecuteTaskWithNewData
    {
        public string ReportType { get; set; }
        public int TaskId { get; set; }
        public string TaskName { get; set; }
        public int SessionId { get; set; }
        public DateTime FirstDay { get; set; }
        public DateTime LastDay { get; set; }
        public string Groupierung { get; set; }
    }
}

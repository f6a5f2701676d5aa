namespace ReportingServices
{
    using System;
    using System.Collections.Generic;
    using System.Threading;


    /// <summary>
    /// One queued report request: the registry report Name, the output Type ("1", "7", "7j"), the
    /// FileName for types 7 and 7j, and the values that replace the report's parameters.
    /// </summary>
    public class ReportEventArgs : EventArgs
    {
        public string Type = "1";
        public string Name = string.Empty;
        public string FileName = string.Empty;
        public Dictionary<string, string> SQLParameters = new Dictionary<string, string>();
        /// <summary>
        /// A ReportGenerator request instead: its command line, answered in Result.
        /// </summary>
        public List<string> Arguments = new List<string>();
        public string Result;
        public readonly ManualResetEvent Completed = new ManualResetEvent(false);
    }
}

/*
 * Has the same three members as GenerateReportArgs: report id, name and type.
 */
using System;

namespace ReportingConfig.UI.MessengerArgs
{
    public class HistoricalReportsArgs
    {
        public int ReportId{ get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }
}

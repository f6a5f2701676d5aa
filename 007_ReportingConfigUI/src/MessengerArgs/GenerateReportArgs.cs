/*
 * Identifies a report by id and carries its name and type strings.
 */
using System;

namespace ReportingConfig.UI.MessengerArgs
{
    public class GenerateReportArgs
    {
        public int ReportId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }
}

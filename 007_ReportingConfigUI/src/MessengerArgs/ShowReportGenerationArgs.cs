/*
 * Has the same report id, name and type members as GenerateReportArgs.
 */
using System;

namespace ReportingConfig.UI.MessengerArgs
{
    public class ShowReportGenerationArgs
    {
        public int ReportId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }
}

/*
 * Carries a report id with its name and type strings.
 */
using System;

namespace ReportingConfig.UI.MessengerArgs
{
    public class SendReportGenerationRequestArgs
    {
        public int ReportId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }
}

/*
 * Holds a single task action value; no other data is carried.
 */
using RcEnums = ReportingConfig.UI.Enums;


namespace ReportingConfig.UI.MessengerArgs
{
    public class AskForReportGeneratorArgs
    {
        public RcEnums.NorderiaTaskAction Action { get; set; }
    }
}

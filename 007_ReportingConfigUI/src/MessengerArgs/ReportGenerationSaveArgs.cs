/*
 * Pairs a report id with a task id, both integers.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ReportGenerationSaveArgs
    {
        public int ReportId { get; set; }
        public int TaskId{ get; set; }
    }
}

/*
 * Carries only a session id, not a task id.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class HistoricalTaskSelectedChangedArgs
    {
        public int SessionId { get; set; }
    }
}

/*
 * Locates a number by report id, queue id and its own id, and gives its new selected state.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class QueueNumberSelectedChangedArgs
    {
        public int ReportId { get; set; }
        public int QueueId { get; set; }
        public int Id { get; set; }
        public bool Selected { get; set; }
    }
}

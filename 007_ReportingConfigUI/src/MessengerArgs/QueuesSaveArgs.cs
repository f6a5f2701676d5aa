namespace ReportingConfig.UI.MessengerArgs
{
    /// <summary>
    /// Carries only an Id for the save.
    /// </summary>
    public class QueuesSaveArgs
    {
        public int Id { get; set; }
    }
}

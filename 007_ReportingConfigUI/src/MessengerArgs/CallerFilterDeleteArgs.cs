/*
 * Holds a single integer Id; no other data or behaviour.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CallerFilterDeleteArgs
    {
        public int Id { get; set; }
    }
}

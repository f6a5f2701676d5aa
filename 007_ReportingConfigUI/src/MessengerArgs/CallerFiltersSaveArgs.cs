/*
 * Holds one integer Id as its only data; it defines no behaviour.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CallerFiltersSaveArgs
    {
        public int Id { get; set; }
    }
}

/*
 * Holds one integer Id property; it has no methods or validation.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CustomFiltersSaveArgs
    {
        public int Id { get; set; }
    }
}

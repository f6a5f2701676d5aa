/*
 * Identifies a custom filter of a report by both integer ids.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CustomFilterFieldsEditArgs
    {
        public int ReportId { get; set; }
        public int CustomFilterId { get; set; }
    }
}

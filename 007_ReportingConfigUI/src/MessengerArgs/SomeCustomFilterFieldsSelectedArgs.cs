/*
 * Carries only the id of one custom filter.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class SomeCustomFilterFieldsSelectedArgs
    {
        public int CustomFilterId { get; set; }
    }
}

/*
 * Plain data holder pairing a custom filter id with a selected flag.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class AllCustomFilterFieldsSelectedArgs
    {
        public int CustomFilterId { get; set; }
        public bool Selected { get; set; }
    }
}

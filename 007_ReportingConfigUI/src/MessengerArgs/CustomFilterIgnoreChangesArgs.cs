/*
 * Carries only the integer id of one custom filter.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CustomFilterIgnoreChangesArgs
    {
        public int Id { get; set; }
    }
}

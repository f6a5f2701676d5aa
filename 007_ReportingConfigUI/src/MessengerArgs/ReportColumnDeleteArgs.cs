/*
 * Carries only the integer id of the report column concerned.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ReportColumnDeleteArgs
    {
        public int ColumnId { get; set; }
    }
}

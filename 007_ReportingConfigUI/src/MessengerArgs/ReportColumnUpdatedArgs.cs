/*
 * Identifies a column by a code string and carries its name.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ReportColumnUpdatedArgs
    {
        public string ColumnCode { get; set; }
        public string ColumnName { get; set; }
    }
}

/*
 * Carries only the integer id of one report column.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ReportColumnAddedArgs
    {
        public int ColumnId { get; set; }
    }
}

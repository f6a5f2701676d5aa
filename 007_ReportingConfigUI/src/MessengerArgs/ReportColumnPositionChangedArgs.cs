/*
 * Pairs a column id with a new integer position.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ReportColumnPositionChangedArgs
    {
        public int ColumnId { get; set; }
        public int Position { get; set; }
    }
}

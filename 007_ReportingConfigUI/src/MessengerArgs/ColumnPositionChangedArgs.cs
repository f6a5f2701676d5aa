/*
 * Pairs a column id with its new position; both are plain integers.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ColumnPositionChangedArgs
    {
        public int Id { get; set; }
        public int Position { get; set; }
    }
}

/*
 * Carries only the integer id of the column whose selection changed.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ColumnSelectedChangedArgs
    {
        public int Id { get; set; }
    }
}

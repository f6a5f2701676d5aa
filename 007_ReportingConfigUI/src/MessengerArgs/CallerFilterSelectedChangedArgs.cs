/*
 * Plain holder of one integer Id, with no other state or logic.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CallerFilterSelectedChangedArgs
    {
        public int Id { get; set; }
    }
}

/*
 * Single integer Id property; the class defines no other members.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class DatabasesSaveArgs
    {
        public int Id { get; set; }
    }
}

/*
 * Plain class with a single integer Id property and no logic.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CustomFilterDeleteArgs
    {
        public int Id { get; set; }
    }
}

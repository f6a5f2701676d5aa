/*
 * Pairs an integer Id with a string Name; no validation or behaviour.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CustomFilterEditArgs
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}

/*
 * Carries only the integer id of one number entry.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class NumberSelectedChangedArgs
    {
        public int Id { get; set; }
    }
}

/*
 * Carries only the integer id of one caller filter.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class NewCallerFilterAddedArgs
    {
        public int Id { get; set; }
    }
}

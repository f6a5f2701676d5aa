/*
 * Carries only the integer id of one project filter.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class NewProjectFilterAddedArgs
    {
        public int Id { get; set; }
    }
}

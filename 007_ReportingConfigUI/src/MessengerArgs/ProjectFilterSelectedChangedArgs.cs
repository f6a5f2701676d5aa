/*
 * Carries only the integer id of a single project filter.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ProjectFilterSelectedChangedArgs
    {
        public int Id { get; set; }
    }
}

/*
 * Carries a single integer id and nothing more.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ProjectFiltersSaveArgs
    {
        public int Id { get; set; }
    }
}

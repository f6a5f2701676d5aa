/*
 * Carries only the integer id of the project filter concerned.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ProjectFilterDeleteArgs
    {
        public int Id { get; set; }
    }
}

/*
 * Carries only a language id, with no task id.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class TaskLanguageChangedArgs
    {
        public int LanguageId { get; set; }
    }
}

/*
 * Pairs a task id with a language id, both integers.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class TaskLanguageSaveArgs
    {
        public int TaskId { get; set; }
        public int LanguageId { get; set; }
    }
}

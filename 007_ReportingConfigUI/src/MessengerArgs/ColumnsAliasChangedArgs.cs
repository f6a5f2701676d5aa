/*
 * Carries a task id together with a count of aliases for that task.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ColumnsAliasChangedArgs
    {
        public int TaskId { get; set; }
        public int NumOfAliases { get; set; }
    }
}

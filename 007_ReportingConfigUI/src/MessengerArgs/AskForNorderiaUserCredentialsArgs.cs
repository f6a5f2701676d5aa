/*
 * Carries a task action value together with the id and name of the task it concerns.
 */
using RcEnums = ReportingConfig.UI.Enums;

namespace ReportingConfig.UI.MessengerArgs
{
    public class AskForNorderiaUserCredentialsArgs
    {
        public RcEnums.NorderiaTaskAction Action { get; set; }
        public int TaskId { get; set; }
        public string TaskName { get; set; }
    }
}

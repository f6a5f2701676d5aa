using ReportingConfig.UI.HelpClasses;

namespace ReportingConfig.UI.NorderiaHandling
{
    public partial class NorderiaHandler
    {
        /// <summary>
        /// The Task Scheduler server and account the user entered (NorderiaCredentialsView).
        /// </summary>
        public static UserCredentials Credentials { get; set; } = new UserCredentials();
    }
}

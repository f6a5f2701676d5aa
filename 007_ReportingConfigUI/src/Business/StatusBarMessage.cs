using LicenseStatus = ReportingConfig.UI.ViewModels.Windows.AboutViewModel.LicenseStatus;

namespace ReportingConfig.Business.Tools
{
    /// <summary>
    /// A message for the status bar with its kind (licence state).
    /// </summary>
    public class StatusBarMessage
    {
        public StatusBarMessage(LicenseStatus messageType, string message)
        {
            MessageType = messageType;
            Message = message;
        }

        public LicenseStatus MessageType { get; private set; }

        public string Message { get; private set; }
    }
}

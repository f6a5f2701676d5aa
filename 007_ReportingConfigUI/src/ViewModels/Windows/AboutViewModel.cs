using GalaSoft.MvvmLight;

namespace ReportingConfig.UI.ViewModels.Windows
{
    /// <summary>
    /// About view model; LicenseStatus is the state of the licence the status messages report.
    /// </summary>
    public class AboutViewModel : ViewModelBase
    {
        public enum LicenseStatus
        {
            Ok,
            Warning,
            Error
        }
    }
}

using System.Collections.Generic;
using ReportingConfig.Business.Tools;
using ReportingConfig.UI.License;
using LicenseStatus = ReportingConfig.UI.ViewModels.Windows.AboutViewModel.LicenseStatus;

namespace ReportingConfig.Business.Managers
{
    /// <summary>
    /// Answers the start-up licence question from LicenseInfo's check: a standard licence is Ok, an
    /// evaluation within its period a Warning, every other outcome (invalid, expired, wrong version,
    /// other machine) an Error.
    /// </summary>
    public static class LicenseManager
    {
        public static IEnumerable<StatusBarMessage> isLicenseValid()
        {
            LicenseInfo.CheckLicense();
            var messages = new List<StatusBarMessage>();
            switch (LicenseInfo.Mode)
            {
                case LicenseInfo.LicenseType.Standard:
                    messages.Add(new StatusBarMessage(LicenseStatus.Ok, LicenseInfo.Mode.ToString()));
                    break;
                case LicenseInfo.LicenseType.Evaluation:
                    messages.Add(new StatusBarMessage(LicenseStatus.Warning, LicenseInfo.Mode.ToString()));
                    break;
                default:
                    messages.Add(new StatusBarMessage(LicenseStatus.Error, LicenseInfo.Mode.ToString()));
                    break;
            }
            return messages;
        }
    }
}

using System.Linq;
using ReportingConfig.Business.Managers;
using Xunit;
using LicenseStatus = ReportingConfig.UI.ViewModels.Windows.AboutViewModel.LicenseStatus;

namespace ReportingConfig.UI.Tests
{
    public class LicenseManagerTests
    {
        [Fact]
        public void IsLicenseValid_WithoutTheLicenceLibrary_AnswersError()
        {
            var status = LicenseManager.isLicenseValid().ElementAt(0);

            Assert.Equal(LicenseStatus.Error, status.MessageType);
        }
    }
}

using ReportingConfig.UI.Configuration;
using Xunit;

namespace ReportingConfig.UI.Tests
{
    public class ExecutionModusSpecifierTests
    {
        [Fact]
        public void SpecifySever_StartedFromALocalFolder_ChoosesLocalhost()
        {
            ExecutionModusSpecifier.ServerName = null;

            Assert.Equal("localhost", ExecutionModusSpecifier.SpecifySever());
            Assert.Equal("localhost", ExecutionModusSpecifier.ServerName);
        }
    }
}

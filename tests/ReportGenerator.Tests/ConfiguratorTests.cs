using System.Collections.Generic;
using ReportGenerator.Configuration;
using Xunit;

namespace ReportGenerator.Tests
{
    public class ConfiguratorTests
    {
        public ConfiguratorTests()
        {
            ProgramFolder.Prepare();
        }

        [Fact]
        public void UpdateConfigFile_TakesOnlyKeyEqualsValuePairs_WithoutLeadingSlashOrDash()
        {
            Configurator.UpdateConfigFile(new List<string> { "/SlashKey=1", "--DashKey=2", "TwoEquals=a=b", "NoEquals" });

            Assert.Equal("1", Configurator.Get("SlashKey"));
            Assert.Equal("2", Configurator.Get("DashKey"));
            Assert.Equal("a=b", Configurator.Get("TwoEquals"));
            Assert.Equal("", Configurator.Get("NoEquals"));
        }

        [Fact]
        public void Get_GivesTheDefaultForMissingOrEmptyValues()
        {
            Configurator.UpdateConfigFile("EmptyKey", "");
            Configurator.UpdateConfigFile("SetKey", "value");

            Assert.Equal("fallback", Configurator.Get("MissingKey", "fallback"));
            Assert.Equal("fallback", Configurator.Get("EmptyKey", "fallback"));
            Assert.Equal("value", Configurator.Get("SetKey", "fallback"));
            Assert.Equal("", Configurator.Get("MissingKey"));
        }
    }
}

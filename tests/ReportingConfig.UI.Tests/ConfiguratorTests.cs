using System;
using ReportingConfig.UI.Configuration;
using Xunit;

namespace ReportingConfig.UI.Tests
{
    /// <summary>
    /// Configurator reads and writes the appSettings of the running program's own config file.
    /// </summary>
    public class ConfiguratorTests
    {
        [Fact]
        public void Get_UsesTheDefaultOnlyForAMissingOrEmptyValue()
        {
            var key = "Test" + Guid.NewGuid().ToString("N");

            Assert.Equal("fallback", Configurator.Get(key, "fallback"));
            Assert.Equal(string.Empty, Configurator.Get(key));

            Configurator.UpdateConfigFile(key, string.Empty);
            Assert.Equal("fallback", Configurator.Get(key, "fallback"));

            Configurator.UpdateConfigFile(key, "stored");
            Assert.Equal("stored", Configurator.Get(key, "fallback"));
        }

        [Fact]
        public void UpdateConfigFile_AddsThenOverwritesTheKeyForTheRunningProgram()
        {
            var key = "Test" + Guid.NewGuid().ToString("N");

            Configurator.UpdateConfigFile(key, "first");
            Configurator.UpdateConfigFile(key, "second");

            Assert.Equal("second", Configurator.Get(key));
        }
    }
}

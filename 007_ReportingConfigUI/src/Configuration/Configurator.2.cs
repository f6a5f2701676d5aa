using System;
using System.IO;
using System.Configuration;
using Gurock.SmartInspect;

namespace ReportingConfig.UI.Configuration
{
    /// <summary>
    /// Static helpers that read and write appSettings in the executable's own configuration file.
    /// </summary>
    public partial class Configurator
    {
        public static void UpdateConfigFile(string key, string value)
        {
            try
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                SiAuto.Main.LogVerbose("ReportConfig::Configurator:UpdateConfigFile:Key={0}, Value={1} File={2}", key, value, Path.GetFileName(config.FilePath));
                if (config.AppSettings.Settings[key] == null)
                    config.AppSettings.Settings.Add(key, value);
                else
                    config.AppSettings.Settings[key].Value = value;
                // Full mode writes every setting back, not only the ones that changed; any failure
                // here is logged and swallowed, so callers get no signal.
                config.Save(ConfigurationSaveMode.Full);
                // Without this refresh, later ConfigurationManager.AppSettings reads in this
                // process keep returning the cached values.
                ConfigurationManager.RefreshSection("appSettings");
            }
            catch (Exception e)
            {
                SiAuto.Main.LogException("ReportConfig::Configurator:UpdateConfigFile", e);
            }
        }

        public static String Get(String key, String defaultValue = "")
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            var configElement = config.AppSettings.Settings[key];
            SiAuto.Main.LogVerbose("ReportConfig::Configurator:Get:Key={0}, DefaultValue={1}, Value={2}, File={3}", key, defaultValue, configElement?.Value ?? string.Empty, Path.GetFileName(config.FilePath));
            // A default is used only when the stored value is missing or empty and the default is
            // non-empty; otherwise the result is the stored value or an empty string, never null.
            return !string.IsNullOrEmpty(configElement?.Value) || string.IsNullOrEmpty(defaultValue) ? configElement?.Value ?? string.Empty : defaultValue;
        }

        /// <summary>
        /// Probes whether the config file can be written by adding and removing a dummy key and
        /// saving; true means the save succeeded.
        /// </summary>
        public static bool GetAccessibility()
        {
            try
            {
                var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                configFile.AppSettings.Settings.Add("Accessibilty", "ReadWrite");
                configFile.AppSettings.Settings.Remove("Accessibilty");
                configFile.Save(ConfigurationSaveMode.Full);
                return true;
            }
            catch (ConfigurationErrorsException e)
            {
                SiAuto.Main.LogException("ReportConfig::Configurator:GetAccessibility", e);
                return false;
            }
        }
    }
}

using System;
using System.Configuration;
using System.IO;
using System.Runtime.Caching;
using System.Windows;
using static Gurock.SmartInspect.SiAuto;

namespace ReportingConfig.UI.Configuration
{
    /// <summary>
    /// Reads and writes the appSettings of the running exe's own .config file.
    /// </summary>
    public class Configurator
    {
        private static readonly MemoryCache ConfigItemsCache = new MemoryCache("ConfigItems");

        public static void SetConfigItem(string key, string value)
        {
            try
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                Main.LogVerbose($"ReportConfig::{nameof(Configurator)}:{nameof(SetConfigItem)}:Key={key}, Value={value}, File={Path.GetFileName(config.FilePath)}");
                // Adds the key if it is absent and overwrites it otherwise.
                if (config.AppSettings.Settings[key] == null) config.AppSettings.Settings.Add(key, value);
                else config.AppSettings.Settings[key].Value = value;

                config.Save(ConfigurationSaveMode.Full);
                // Without the refresh, later AppSettings reads in this process would still see the
                // cached old value.
                ConfigurationManager.RefreshSection("appSettings");
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the caller cannot tell that nothing was saved.
                Main.LogException($"ReportConfig::{nameof(Configurator)}:{nameof(SetConfigItem)}", ex);
            }
        }

        /// <summary>
        /// A write probe: add and remove a dummy key, then save. A non-writable config makes Save
        /// throw ConfigurationErrorsException, which gives false. Other exception types propagate.
        /// </summary>
        public static bool GetAccessibility()
        {
            try
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                config.AppSettings.Settings.Add("Accessibilty", "ReadWrite");
                config.AppSettings.Settings.Remove("Accessibilty");
                config.Save(ConfigurationSaveMode.Full);
                return true;
            }
            catch (ConfigurationErrorsException ex)
            {
                Main.LogException($"ReportConfig::{nameof(Configurator)}:{nameof(GetAccessibility)}", ex);
                return false;
            }
        }
    }
}

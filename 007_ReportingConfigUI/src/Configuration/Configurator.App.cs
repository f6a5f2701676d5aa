using System;
using Microsoft.Win32;

namespace ReportingConfig.UI.Configuration
{
    /// <summary>
    /// The settings App reads at start-up: whether the report database connection stored in the
    /// config file is to be tested, and the application's registry key.
    /// </summary>
    public partial class Configurator
    {
        private const string AppRegistryPath = @"SOFTWARE\valdaNo\Reporting Services";

        /// <summary>
        /// appSettings key UseReportDbConnectionSettings ("true"/"false", default false).
        /// </summary>
        public static bool UseReportDbConnectionSettings
        {
            get
            {
                bool value;
                return bool.TryParse(Get("UseReportDbConnectionSettings", "false"), out value) && value;
            }
        }

        /// <summary>
        /// HKLM\SOFTWARE\valdaNo\Reporting Services, opened read-only (null when it does not exist).
        /// </summary>
        public static RegistryKey AppRegistryKey
        {
            get { return Registry.LocalMachine.OpenSubKey(AppRegistryPath, false); }
        }
    }
}

/*
 * Reads and writes appSettings entries in the ReportGenerator.dll.config file in the application's
 * startup folder, and builds two SQL Server connection strings for the ReportConfig catalog. Get
 * and the single-key update each open the file anew through a mapped exe configuration. Writes
 * save the whole file and then refresh the appSettings section. Lists of Key=Value strings are
 * split and passed one entry at a time to the single-key update. Values whose key contains
 * "Password" are masked before being logged.
 */
using System;
using System.IO;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Gurock.SmartInspect;
using ReportGenerator.Configuration.Registry;

namespace ReportGenerator.Configuration
{
    public static class Configurator
    {
        public static void UpdateConfigFile(string key, string value)
        {
            try 
            {
                //Open App.config of executable
                System.Configuration.Configuration config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap{ExeConfigFilename = Path.Combine(Application.StartupPath, "ReportGenerator.dll.config")}, ConfigurationUserLevel.None);
                // Only the file name is logged, not the full path, and the value is masked when
                // the key names a password.
                SiAuto.Main.LogVerbose("ReportGenerator::Configurator:UpdateConfigFile:Key={0}, Value={1} File={2}", key, MaskIfSecret(key, value), Path.GetFileName(config.FilePath));

                // Add an Application Setting.
                if (config.AppSettings.Settings[key] == null)
                {
                    config.AppSettings.Settings.Add(key, value);                
                }
                else
                {
                    config.AppSettings.Settings[key].Value = value; 
                }

                // Save the configuration file.
                config.Save(ConfigurationSaveMode.Full);

                // Force a reload of the changed section. This 
                // makes the new values available for reading.
                ConfigurationManager.RefreshSection("appSettings");

            }
            catch(Exception exp)
            {
                // The exception is logged and then rethrown with its original stack trace, so
                // callers still have to handle the failure.
                SiAuto.Main.LogException("ReportGenerator::Configurator:UpdateConfigFile", exp);
                throw;
            }
        }

        /// <summary>
        /// Update config file
        /// Note: Only key value pairs in format Key=Value are handled
        /// </summary>
        /// <param name="keyValuePairs"></param>
        public static void UpdateConfigFile(List<string> keyValuePairs)
        {
            //key-value pairs cannot be null or empty
            if (keyValuePairs == null || !keyValuePairs.Any()) return;

            // Each entry is saved separately, so an exception on one entry leaves the earlier
            // entries already written.
            foreach (var pair in keyValuePairs)
            {
                //check for correct format
                var tokens = pair.Split(new[] { '=' }, 2);
                // Entries without '=' are skipped silently. Splitting into at most two parts keeps
                // any further '=' in the value, so "/Conn=a=b" gives key "Conn" and value "a=b".
                if (tokens.Length != 2) continue;
                // Slashes are stripped before dashes, so "/Key", "-Key" and "--Key" all become
                // "Key", but "-/Key" becomes "/Key".
                var key = tokens[0].TrimStart('/').TrimStart('-');
                var value = tokens[1];

                UpdateConfigFile(key, value);
            }
        }

        public static string Get(string key, string defaultValue = "")
        {
            System.Configuration.Configuration config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(Application.StartupPath, "ReportGenerator.dll.config") }, ConfigurationUserLevel.None);
            var property = config.AppSettings.Settings[key];
            SiAuto.Main.LogVerbose("ReportGenerator::Configurator:Get:Key={0}, DefaultValue={1}, Value={2}, File={3}", key, MaskIfSecret(key, defaultValue), MaskIfSecret(key, property?.Value ?? string.Empty), Path.GetFileName(config.FilePath));

            // A missing or empty stored value falls back to defaultValue only when that default is
            // non-empty; otherwise the result is the stored value or the empty string, never null.
            // For example, a missing key with default "10" gives "10".
            return string.IsNullOrEmpty(property?.Value) && !string.IsNullOrEmpty(defaultValue) ? defaultValue : property?.Value ?? string.Empty;
        }

        /// <summary>
        /// Obtain connection strings from config file
        /// </summary>
        /// <param name="DataServiceConnectionString"></param>
        /// <param name="FunctionServiceConnectionString"></param>
        public static void GetConnectionStrings(out string DataServiceConnectionString, out string FunctionServiceConnectionString)
        {
            // int.Parse throws if the stored value is not a whole number; 10 is used only when the
            // setting is missing or empty.
            var connectTimeout = int.Parse(Get("ConnectionTimeout", "10"));
            var dataSource = RegistryManager.Get("SQLServer", "(local)\\SQLExpress");
            // The registry lookup can still return an empty string, so the default server is
            // applied again here.
            if (string.IsNullOrEmpty(dataSource)) dataSource = "(local)\\SQLExpress";

            var uid = Get("DbUsername") ?? "";
            // An empty username or password falls back to a placeholder value.
            if (string.IsNullOrEmpty(uid)) uid = "<db-user>";
            var pwd = Get("DbPassword");
            if (string.IsNullOrEmpty(pwd)) pwd = "<db-password>";

            // This is an Entity Framework string: the RepGenModel metadata resources wrap a quoted
            // SqlClient provider string.
            DataServiceConnectionString =
                string.Format(
                    "metadata=res://*/RepGenModel.csdl|res://*/RepGenModel.ssdl|res://*/RepGenModel.msl;provider=System.Data.SqlClient;provider connection string=\"data source={0};initial catalog=ReportConfig;user id={1};password={2};Connection Timeout={3};MultipleActiveResultSets=True;App={4}&quot;\"",
                    dataSource, uid, pwd, connectTimeout, Application.ProductName);

            // This is a plain SqlClient string built from the same server, credentials and
            // timeout.
            FunctionServiceConnectionString =
                String.Format(
                   "Data Source={0};Initial Catalog=ReportConfig;user id={1};password={2};Connection Timeout={3};MultipleActiveResultSets=True;Application Name={4}",
                   dataSource, uid, pwd, connectTimeout, Application.ProductName);

            // The masking matches the lower-case "password=" used in both strings.
            SiAuto.Main.LogText(Level.Message, "ReportGenerator::Configurator:GetConnectionStrings:DataService", DataServiceConnectionString.Replace("password=" + pwd, "password=****"));
            SiAuto.Main.LogText(Level.Message, "ReportGenerator::Configurator:GetConnectionStrings:FunctionService", FunctionServiceConnectionString.Replace("password=" + pwd, "password=****"));
        }

        private static string MaskIfSecret(string key, string value)
        {
            // The match is a case-insensitive substring test, so keys such as "DbPassword" are
            // masked, while empty values are logged as they are.
            return key != null && key.IndexOf("Password", StringComparison.OrdinalIgnoreCase) >= 0 && !string.IsNullOrEmpty(value) ? "****" : value;
        }
    }
}

using System;
using System.IO;
using System.Management;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Gurock.SmartInspect;
using ReportingConfig.UI.Communication;
using ReportingConfig.UI.Enums;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.Properties;

namespace ReportingConfig.UI.Configuration
{
    /// <summary>
    /// Holds the detected server and execution mode as process-wide statics. ReportingService
    /// builds every request URL from ServerName, so SpecifySever must run before any request is
    /// sent.
    /// </summary>
    public static class ExecutionModusSpecifier
    {
        public static ExecutionModus ExecModus { get; set; }
        public static string         ServerName { get; set; }

        static ExecutionModusSpecifier() { ExecModus = ExecutionModus.NOTHING; }

        /// <summary>
        ///     Try to determine the Server.
        /// </summary>
        public static string SpecifySever()
        {
            // When started from a UNC path, the share's host is the server, e.g. \\srv01\apps\cfg
            // gives "srv01". If the path cannot be parsed as a Uri, the server falls back to
            // localhost.
            if (Application.StartupPath.StartsWith(@"\\"))
            {
                try
                {
                    ServerName = new Uri(Application.StartupPath).Host;
                }
                catch (Exception)
                {
                    ServerName = "localhost";
                }
            }
            else
            {
                // Only the drive letter is passed to DriveInfo, e.g. "C:\" becomes "C".
                var root = new DriveInfo(Path.GetPathRoot(Application.StartupPath).Substring(0, 1));
                if (root.DriveType == DriveType.Fixed) { ServerName = "localhost"; }
                else
                {
                    if (root.DriveType == DriveType.Network)
                    {
                        // The mapped drive whose DeviceID, e.g. "Z:", is the start drive gives the
                        // server. The regex captures the text between the leading double backslash
                        // and the next backslash, e.g. \\srv01\share gives "srv01".
                        var mos = new ManagementObjectSearcher("root\\CIMV2", "SELECT DeviceID, ProviderName FROM Win32_MappedLogicalDisk");
                        if (mos != null) { foreach (var o in mos.Get()) { if (root.Name.StartsWith(o["DeviceID"].ToString(), StringComparison.OrdinalIgnoreCase)) return ServerName = Regex.Match(o["ProviderName"].ToString(), @"\\\\([^\\]+)").Groups[1].Value; } }
                        return ServerName = "localhost";
                    }
                    // Removable, optical and other drive types are treated as local.
                    ServerName = "localhost";
                }
            }
            return ServerName;
        }

        public static ExecutionModus SpecifyModus(IReportConfigRepository repository, string dbConnString)
        {
            // Both checks always run. Configuration mode needs a working database connection and a
            // writable exe config; if either fails, the mode is ReadOnly.
            var hasDbAccess = repository.TestConnection(dbConnString);
            var canAccessConfig = Configurator.GetAccessibility();
            if (hasDbAccess && canAccessConfig) ExecModus = ExecutionModus.CONFIG;
            else ExecModus = ExecutionModus.READONLY;

            return ExecModus;
        }

        public static string GetModusText()
        {
            // While the mode is still None, before SpecifyModus has run, both text getters return
            // an empty string.
            switch (ExecModus)
            {
                case ExecutionModus.READONLY:
                    return RcLocalization.ExecModus_ReadOnly;

                case ExecutionModus.CONFIG:
                    return RcLocalization.ExecModus_Config;

                default:
                    return string.Empty;
            }
        }

        public static string GetModusTextExtended()
        {
            switch (ExecModus)
            {
                case ExecutionModus.READONLY:
                    return RcLocalization.ExecModus_ReadOnly_Ext;

                case ExecutionModus.CONFIG:
                    return RcLocalization.ExecModus_Config_Ext;

                default:
                    return string.Empty;
            }
        }
    }
}

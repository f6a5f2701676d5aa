using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace ReportingConfig.UI.Configuration
{
    /// <summary>
    /// Caches three component version strings in static fields. Each getter reads its file only on
    /// the first access or after being reset, and the paths are resolved against the exe's folder,
    /// not the working directory.
    /// </summary>
    partial class ProductInfo
    {
        private static string reportingConfigVersion;
        /// <summary>
        ///     ReportingConfig.exe's version, joined with its FileVersion.
        /// </summary>
        public static string ReportingConfigVersion
        {
            get
            {
                // Null or whitespace means the value has not been read yet. "unknown" is not
                // blank, so a failed read is cached and never retried.
                if (String.IsNullOrWhiteSpace(reportingConfigVersion))
                {
                    try
                    {
                        reportingConfigVersion
                            = FileVersionInfo.GetVersionInfo(Path.Combine(Application.StartupPath, "ReportingConfig.exe")).ProductVersion + " (" +
                              FileVersionInfo.GetVersionInfo(Path.Combine(Application.StartupPath, "ReportingConfig.exe")).FileVersion + ")";
                    }
                    catch (Exception)
                    {
                        reportingConfigVersion = "unknown";
                    }
                }
                return reportingConfigVersion;
            }
            // Assigning null or whitespace resets the cache, so the next get reads the file again.
            set { reportingConfigVersion = value; }
        }

        private static string reportingEngineVersion;
        /// <summary>
        ///     rpkapsel.dll's version, joined with its FileVersion.
        /// </summary>
        public static string ReportingEngineVersion
        {
            get
            {
                if (String.IsNullOrWhiteSpace(reportingEngineVersion))
                {
                    try
                    {
                        // The file is read from ReportEngine\RPService under the startup folder,
                        // not from the startup folder itself.
                        reportingEngineVersion = FileVersionInfo
                                                     .GetVersionInfo(Path.Combine(Application.StartupPath, "ReportEngine", "RPService",
                                                                                  "rpkapsel.dll")).ProductVersion + " (" +
                                                 FileVersionInfo.GetVersionInfo(Path.Combine(Application.StartupPath, "ReportEngine",
                                                                                             "RPService", "rpkapsel.dll")).FileVersion + ")";
                    }
                    catch (Exception)
                    {
                        reportingEngineVersion = "unknown";
                    }
                }
                return reportingEngineVersion;
            }
            set { reportingEngineVersion = value; }
        }

        /// <summary>
        ///     ReportingServices.exe's version, joined with its FileVersion.
        /// </summary>
        private static string reportingServicesVersion;
        public static string ReportingServicesVersion
        {
            get
            {
                if (String.IsNullOrWhiteSpace(reportingServicesVersion))
                {
                    try
                    {
                        reportingServicesVersion
                            = FileVersionInfo.GetVersionInfo(Path.Combine(Application.StartupPath, "ReportingServices.exe")).ProductVersion +
                              " (" +
                              FileVersionInfo.GetVersionInfo(Path.Combine(Application.StartupPath, "ReportingServices.exe")).FileVersion + ")";
                    }
                    catch (Exception)
                    {
                        reportingServicesVersion = "unknown";
                    }
                }
                return reportingServicesVersion;
            }
            set { reportingServicesVersion = value; }
        }
    }
}

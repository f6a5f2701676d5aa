using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace ReportingConfig.UI.Configuration
{
    /// <summary>
    /// The versions the About dialog shows besides the three above: the report generator's (the
    /// exe set under config key ReportGenerator, else ReportGenerator.exe next to this exe) and
    /// ReportingServices.exe's file version info.
    /// </summary>
    partial class ProductInfo
    {
        private static string reportingGeneratorVersion;

        public static string ReportingGeneratorVersion
        {
            get
            {
                if (String.IsNullOrWhiteSpace(reportingGeneratorVersion))
                {
                    try
                    {
                        var path = Configurator.Get("ReportGenerator", Path.Combine(Application.StartupPath, "ReportGenerator.exe"));
                        var info = FileVersionInfo.GetVersionInfo(path);
                        reportingGeneratorVersion = info.ProductVersion + " (" + info.FileVersion + ")";
                    }
                    catch (Exception)
                    {
                        reportingGeneratorVersion = "unknown";
                    }
                }
                return reportingGeneratorVersion;
            }
            set { reportingGeneratorVersion = value; }
        }

        /// <summary>
        /// ReportingServices.exe's version info, or null when it cannot be read.
        /// </summary>
        public static FileVersionInfo ReportingServicesFileVersionInfo
        {
            get
            {
                try
                {
                    return FileVersionInfo.GetVersionInfo(Path.Combine(Application.StartupPath, "ReportingServices.exe"));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
    }
}

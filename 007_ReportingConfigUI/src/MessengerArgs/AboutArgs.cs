/*
 * Bundles three version strings with a FileVersionInfo, the System.Diagnostics record of a file's
 * embedded version resource.
 */
using System.Diagnostics;


namespace ReportingConfig.UI.MessengerArgs
{
    public class AboutArgs
    {
        public string Version { get; set; }
        public string ReportingEngineVersion { get; set; }
        public string ReportingGeneratorVersion { get; set; }
        public FileVersionInfo ReportingServicesVersion { get; set; }
    }
}

/*
 * Holds both the previous and the next report entry view model; neither has to be set.
 */
using ReportingConfig.UI.ViewModels.ItemTemplates;

namespace ReportingConfig.UI.MessengerArgs
{
    public class SelectedReportChangingArgs
    {
        public ReportConfigEntryViewModel OldReport { get; set; }
        public ReportConfigEntryViewModel NewReport { get; set; }
    }
}

/*
 * Bundles a report type DTO, a column entry view model and a language DTO; all three are
 * references and stay null until set.
 */
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.ViewModels.ItemTemplates;

namespace ReportingConfig.UI.MessengerArgs
{
    public class ReportColumnEditArgs
    {
        public ReportTypeDto ReportType { get; set; }
        public ReportColumnEntryViewModel Column { get; set; }
        public LanguageDto Language { get; set; }
    }
}

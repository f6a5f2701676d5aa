/*
 * Carries a report type id and a list of supported language ids, which stays null until set.
 */
using System.Collections.Generic;

namespace ReportingConfig.UI.MessengerArgs
{
    public class ReportColumnShowArgs
    {
        public int ReportTypeId { get; set; }
        public List<int> SupportedLanguagesIds { get; set; }
    }
}

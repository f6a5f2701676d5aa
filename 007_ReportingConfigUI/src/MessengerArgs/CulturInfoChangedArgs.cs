/*
 * Carries a single CultureInfo in NewCulture, which stays null until set.
 */
using System.Globalization;

namespace ReportingConfig.UI.MessengerArgs
{
    public class CulturInfoChangedArgs
    {
        public CultureInfo NewCulture { get; set; }
    }
}

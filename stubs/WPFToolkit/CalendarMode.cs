// Stand-in for Microsoft.Windows.Controls.CalendarMode of the WPF Toolkit (WPFToolkit, not served by any
// registry). TaskExecSettingViewModel keeps the calendar's display mode in it (Month, Year, Decade).
namespace Microsoft.Windows.Controls
{
    public enum CalendarMode
    {
        Month = 0,
        Year = 1,
        Decade = 2
    }
}

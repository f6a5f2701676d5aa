using ReportingConfig.Calendar;

namespace ReportingConfig.UI.MessengerArgs
{
    /// <summary>
    /// The task is identified by TaskName, not by a numeric id.
    /// </summary>
    public class TaskSchedulerShowArgs
    {
        public string TaskName { get; set; }
        //EXPLAIN: use this element to give sheduler an info ond which calender item interval task time should be calculated
        public CalendarItem SelectedCalendarValue { get; set; }
    }
}

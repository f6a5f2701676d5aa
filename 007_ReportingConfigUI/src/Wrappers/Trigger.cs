namespace ReportingConfig.UI.Wrappers
{
    /// <summary>
    /// Wraps a Task Scheduler trigger for the task's trigger list: messages and the list carry the
    /// wrapper, GetOriginal hands back the scheduler trigger.
    /// </summary>
    public class Trigger
    {
        private readonly Microsoft.Win32.TaskScheduler.Trigger original;

        public Trigger(Microsoft.Win32.TaskScheduler.Trigger trigger)
        {
            original = trigger;
        }

        public Microsoft.Win32.TaskScheduler.Trigger GetOriginal()
        {
            return original;
        }

        public override string ToString()
        {
            return original == null ? string.Empty : original.ToString();
        }
    }
}

// Stand-in for the Windows Task Scheduler managed wrapper (Microsoft.Win32.TaskScheduler): the members the
// configurator (007) calls that the rest of this stand-in does not hold. TimeTrigger: a trigger that starts at a
// given time (ReportGenerationView opens the trigger editor with one); ShowMessageAction: an action showing a
// message box (NorderiaHandler adds one to every task); Trigger.Enabled: whether the trigger is active
// (TaskViewModel switches a task's triggers on and off through it).
namespace Microsoft.Win32.TaskScheduler
{
    using System;
    using System.Xml.Linq;

    public abstract partial class Trigger
    {
        private bool enabled = true;

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
    }

    public class TimeTrigger : Trigger
    {
        public TimeTrigger(DateTime startBoundary)
        {
            StartBoundary = startBoundary;
        }

        /// <summary>
        /// A one-time trigger has no calendar schedule; this stand-in writes calendar triggers only.
        /// </summary>
        internal override XElement Schedule(XNamespace ns)
        {
            throw new NotSupportedException("One-time triggers are not written by this Task Scheduler stand-in.");
        }
    }

    public class ShowMessageAction : Action
    {
        public ShowMessageAction(string messageBody, string title)
        {
            MessageBody = messageBody;
            Title = title;
        }

        public string MessageBody { get; set; }

        public string Title { get; set; }

        internal override XElement ToXml(XNamespace ns)
        {
            return new XElement(ns + "ShowMessage", new XElement(ns + "Title", Title), new XElement(ns + "Body", MessageBody));
        }

        public override string ToString()
        {
            return Title + ": " + MessageBody;
        }
    }
}

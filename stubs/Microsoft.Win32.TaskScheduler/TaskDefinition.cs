// Stand-in for the Windows Task Scheduler managed wrapper (Microsoft.Win32.TaskScheduler).
// A task definition with the parts NorderiaHandler sets: description, one or more triggers,
// the principal's run level and exec actions. XmlText writes and reads them in the task XML
// format of the Windows Task Scheduler (schema http://schemas.microsoft.com/windows/2004/02/mit/task).
namespace Microsoft.Win32.TaskScheduler
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;

    public enum TaskRunLevel { LUA, Highest }

    [Flags]
    public enum DaysOfTheWeek : short
    {
        Sunday = 1, Monday = 2, Tuesday = 4, Wednesday = 8, Thursday = 16, Friday = 32, Saturday = 64, AllDays = 127
    }

    [Flags]
    public enum MonthsOfTheYear : short
    {
        January = 1, February = 2, March = 4, April = 8, May = 16, June = 32, July = 64, August = 128,
        September = 256, October = 512, November = 1024, December = 2048, AllMonths = 4095
    }

    public class TaskDefinition
    {
        private static readonly XNamespace Ns = "http://schemas.microsoft.com/windows/2004/02/mit/task";

        public TaskDefinition()
        {
            RegistrationInfo = new TaskRegistrationInfo();
            Principal = new TaskPrincipal();
            Actions = new ActionCollection();
            Triggers = new TriggerCollection();
        }

        public TaskRegistrationInfo RegistrationInfo { get; private set; }

        public TaskPrincipal Principal { get; private set; }

        public ActionCollection Actions { get; private set; }

        public TriggerCollection Triggers { get; private set; }

        public string XmlText
        {
            get { return ToXml().ToString(); }
            set { FromXml(XDocument.Parse(value).Root); }
        }

        private XElement ToXml()
        {
            var principal = new XElement(Ns + "Principal", new XAttribute("id", "Author"));
            if (!string.IsNullOrEmpty(Principal.UserId)) principal.Add(new XElement(Ns + "UserId", Principal.UserId));
            if (Principal.LogonType != TaskLogonType.None) principal.Add(new XElement(Ns + "LogonType", Principal.LogonType));
            principal.Add(new XElement(Ns + "RunLevel", Principal.RunLevel == TaskRunLevel.Highest ? "HighestAvailable" : "LeastPrivilege"));

            return new XElement(Ns + "Task", new XAttribute("version", "1.2"),
                new XElement(Ns + "RegistrationInfo",
                    string.IsNullOrEmpty(RegistrationInfo.Description) ? null : new XElement(Ns + "Description", RegistrationInfo.Description)),
                new XElement(Ns + "Triggers", Triggers.Select(t => t.ToXml(Ns))),
                new XElement(Ns + "Principals", principal),
                new XElement(Ns + "Actions", new XAttribute("Context", "Author"), Actions.Select(a => a.ToXml(Ns))));
        }

        private void FromXml(XElement task)
        {
            var ns = task.Name.Namespace;
            RegistrationInfo.Description = (string)task.Element(ns + "RegistrationInfo")?.Element(ns + "Description");

            var principal = task.Element(ns + "Principals")?.Element(ns + "Principal");
            Principal.UserId = (string)principal?.Element(ns + "UserId");
            TaskLogonType logonType;
            Principal.LogonType = Enum.TryParse((string)principal?.Element(ns + "LogonType"), out logonType) ? logonType : TaskLogonType.None;
            Principal.RunLevel = (string)principal?.Element(ns + "RunLevel") == "HighestAvailable" ? TaskRunLevel.Highest : TaskRunLevel.LUA;

            Actions.Clear();
            foreach (var exec in task.Element(ns + "Actions")?.Elements(ns + "Exec") ?? Enumerable.Empty<XElement>())
            {
                Actions.Add(new ExecAction((string)exec.Element(ns + "Command"), (string)exec.Element(ns + "Arguments"),
                    (string)exec.Element(ns + "WorkingDirectory")));
            }

            Triggers.Clear();
            foreach (var calendar in task.Element(ns + "Triggers")?.Elements(ns + "CalendarTrigger") ?? Enumerable.Empty<XElement>())
            {
                var trigger = Trigger.FromXml(calendar, ns);
                if (trigger != null) Triggers.Add(trigger);
            }
        }
    }

    public class TaskRegistrationInfo
    {
        public string Description { get; set; }
    }

    public class TaskPrincipal
    {
        public string UserId { get; set; }

        public TaskLogonType LogonType { get; set; }

        public TaskRunLevel RunLevel { get; set; }
    }

    public abstract class Action
    {
        internal abstract XElement ToXml(XNamespace ns);
    }

    public class ExecAction : Action
    {
        public ExecAction(string path, string arguments = null, string workingDirectory = null)
        {
            Path = path;
            Arguments = arguments;
            WorkingDirectory = workingDirectory;
        }

        public string Path { get; set; }

        public string Arguments { get; set; }

        public string WorkingDirectory { get; set; }

        internal override XElement ToXml(XNamespace ns)
        {
            return new XElement(ns + "Exec",
                new XElement(ns + "Command", Path),
                string.IsNullOrEmpty(Arguments) ? null : new XElement(ns + "Arguments", Arguments),
                string.IsNullOrEmpty(WorkingDirectory) ? null : new XElement(ns + "WorkingDirectory", WorkingDirectory));
        }

        public override string ToString()
        {
            return Path + " " + Arguments;
        }
    }

    public class ActionCollection : List<Action>
    {
    }

    public class TriggerCollection : List<Trigger>
    {
    }

    public abstract partial class Trigger
    {
        public DateTime StartBoundary { get; set; }

        internal XElement ToXml(XNamespace ns)
        {
            return new XElement(ns + "CalendarTrigger",
                new XElement(ns + "StartBoundary", StartBoundary.ToString("s", CultureInfo.InvariantCulture)),
                new XElement(ns + "Enabled", Enabled ? "true" : "false"),
                Schedule(ns));
        }

        internal abstract XElement Schedule(XNamespace ns);

        internal static Trigger FromXml(XElement calendar, XNamespace ns)
        {
            Trigger trigger = null;
            var byDay = calendar.Element(ns + "ScheduleByDay");
            var byWeek = calendar.Element(ns + "ScheduleByWeek");
            var byMonth = calendar.Element(ns + "ScheduleByMonth");
            if (byDay != null)
            {
                trigger = new DailyTrigger((short?)byDay.Element(ns + "DaysInterval") ?? 1);
            }
            else if (byWeek != null)
            {
                trigger = new WeeklyTrigger(Flags<DaysOfTheWeek>(byWeek.Element(ns + "DaysOfWeek")), (short?)byWeek.Element(ns + "WeeksInterval") ?? 1);
            }
            else if (byMonth != null)
            {
                var days = byMonth.Element(ns + "DaysOfMonth");
                var monthly = new MonthlyTrigger(1, Flags<MonthsOfTheYear>(byMonth.Element(ns + "Months")));
                monthly.DaysOfMonth = days == null ? new int[] { } : days.Elements(ns + "Day").Where(d => d.Value != "Last").Select(d => (int)d).ToArray();
                monthly.RunOnLastDayOfMonth = days != null && days.Elements(ns + "Day").Any(d => d.Value == "Last");
                trigger = monthly;
            }
            var start = (string)calendar.Element(ns + "StartBoundary");
            if (trigger != null && !string.IsNullOrEmpty(start))
            {
                trigger.StartBoundary = DateTime.Parse(start, CultureInfo.InvariantCulture);
            }
            if (trigger != null) trigger.Enabled = (string)calendar.Element(ns + "Enabled") != "false";
            return trigger;
        }

        internal static XElement FlagsXml<T>(XNamespace ns, string name, T value) where T : struct
        {
            var set = Enum.GetValues(typeof(T)).Cast<T>()
                .Where(v => IsSingleFlag(Convert.ToInt32(v)) && (Convert.ToInt32(value) & Convert.ToInt32(v)) != 0);
            return new XElement(ns + name, set.Select(v => new XElement(ns + v.ToString())));
        }

        private static T Flags<T>(XElement element) where T : struct
        {
            var value = 0;
            foreach (var flag in element?.Elements() ?? Enumerable.Empty<XElement>())
            {
                T parsed;
                if (Enum.TryParse(flag.Name.LocalName, out parsed)) value |= Convert.ToInt32(parsed);
            }
            return (T)Enum.ToObject(typeof(T), value);
        }

        private static bool IsSingleFlag(int value)
        {
            return value != 0 && (value & (value - 1)) == 0;
        }
    }

    public class DailyTrigger : Trigger
    {
        public DailyTrigger(short daysInterval = 1)
        {
            DaysInterval = daysInterval;
        }

        public short DaysInterval { get; set; }

        internal override XElement Schedule(XNamespace ns)
        {
            return new XElement(ns + "ScheduleByDay", new XElement(ns + "DaysInterval", DaysInterval));
        }
    }

    public class WeeklyTrigger : Trigger
    {
        public WeeklyTrigger(DaysOfTheWeek daysOfWeek = DaysOfTheWeek.Sunday, short weeksInterval = 1)
        {
            DaysOfWeek = daysOfWeek;
            WeeksInterval = weeksInterval;
        }

        public DaysOfTheWeek DaysOfWeek { get; set; }

        public short WeeksInterval { get; set; }

        internal override XElement Schedule(XNamespace ns)
        {
            return new XElement(ns + "ScheduleByWeek", FlagsXml(ns, "DaysOfWeek", DaysOfWeek), new XElement(ns + "WeeksInterval", WeeksInterval));
        }
    }

    public class MonthlyTrigger : Trigger
    {
        public MonthlyTrigger(int dayOfMonth = 1, MonthsOfTheYear monthsOfYear = MonthsOfTheYear.AllMonths)
        {
            DaysOfMonth = new[] { dayOfMonth };
            MonthsOfYear = monthsOfYear;
        }

        public int[] DaysOfMonth { get; set; }

        public MonthsOfTheYear MonthsOfYear { get; set; }

        public bool RunOnLastDayOfMonth { get; set; }

        internal override XElement Schedule(XNamespace ns)
        {
            return new XElement(ns + "ScheduleByMonth",
                new XElement(ns + "DaysOfMonth",
                    (DaysOfMonth ?? new int[] { }).Select(d => new XElement(ns + "Day", d)),
                    RunOnLastDayOfMonth ? new XElement(ns + "Day", "Last") : null),
                FlagsXml(ns, "Months", MonthsOfYear));
        }
    }
}

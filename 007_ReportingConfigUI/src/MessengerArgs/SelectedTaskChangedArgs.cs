/*
 * Flat snapshot of one task as settable properties. It holds the task's identity (id, name, custom
 * name prefix, name in the task planner, creation date) and its report's id, type and name. It
 * also holds the range as both a CalendarItemCode and a string, e-mail recipients and subject, the
 * Mode in Modus, XML text, PDF and HTML templates, and a language id spelled LangaugeId. Flags
 * cover charts, legend and joining transferred calls, plus an interval value. Nothing is
 * validated.
 */
using System;
using ReportingConfig.Calendar;
using ReportingConfig.UI.Enums;

namespace ReportingConfig.UI.MessengerArgs
{
    public class SelectedTaskChangedArgs
    {
        public int TaskId { get; set; }
        public string TaskName { get; set; }
        public string CustomNamePrefix { get; set; }
        public string TaskEmails { get; set; }
        public string TaskEmailSubject { get; set; }
        public string NameInTaskPlanner { get; set; }
        public DateTime CreationDate { get; set; }
        public CalendarItemCode RangeCode { get; set; }
        public string Range { get; set; }
        public int ReportId { get; set; }
        public string ReportType { get; set; }
        public string ReportName { get; set; }
        public Mode Modus { get; set; }
        public string XmlText { get; set; }
        public string PDFTemplate { get; set; }
        public string HTMLTemplate { get; set; }
        public int LangaugeId { get; set; }
        public bool WithCharts { get; set; }
        public int IntervalValue { get; set; }
        public bool WithLegend { get; set; }
        public bool JoinTransferredCalls { get; set; }
    }
}

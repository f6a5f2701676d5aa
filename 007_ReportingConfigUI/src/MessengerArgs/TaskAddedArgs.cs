/*
 * Describes a new task by id, name and creation date. It also holds its range as a string and a
 * CalendarItemCode, a Mode, XML text, PDF and HTML templates, a language id, e-mail recipients and
 * subject, an interval value, and legend and transferred-call flags. Unlike
 * SelectedTaskChangedArgs, it has no report fields and no charts flag.
 */
using System;
using ReportingConfig.Calendar;
using ReportingConfig.UI.Enums;

namespace ReportingConfig.UI.MessengerArgs
{
    public class TaskAddedArgs
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public DateTime CreationDate { get; set; }
        public string Range { get; set; }
        public CalendarItemCode RangeCode { get; set; }
        public Mode Modus { get; set; }
        public string XmlText { get; set; }
        public string PDFTemplate { get; set; }
        public string HTMLTemplate { get; set; }
        public int LanguageId { get; set; }
        public string TaskEmails { get; set; }
        public string TaskEmailSubject { get; set; }
        public int IntervalValue { get; set; }
        public bool WithLegend { get; set; }
        public bool JoinTransferredCalls { get; set; }
    }
}

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    using System;
    using System.Collections.Generic;
    
    public partial class Task
    {
        /// <summary>
        /// All child collections start empty so a new task can be filled before it is saved.
        /// </summary>
        public Task()
        {
            this.Aliases = new HashSet<Alias>();
            this.CallHistories = new HashSet<CallHistory>();
            this.CustomPositions = new HashSet<CustomPosition>();
            this.Columns = new HashSet<Column>();
        }
        public int Task_ID { get; set; }
        public string Name { get; set; }
        public string NameInTaskPlanner { get; set; }
        /// <summary>
        /// Holds all recipients in one string, so callers split it themselves.
        /// </summary>
        public string TaskEmails { get; set; }
        public string TaskEmailSubject { get; set; }
        public Nullable<System.DateTime> CreationDate { get; set; }
        /// <summary>
        /// RangeCode is nullable while Range is free text, and the two are stored separately.
        /// </summary>
        public Nullable<int> RangeCode { get; set; }
        public string Range { get; set; }
        public string XmlText { get; set; }
        public string PDFTemplate { get; set; }
        public string HTMLTemplate { get; set; }
        /// <summary>
        /// Stored as a plain string next to the templates.
        /// </summary>
        public string PDFPassword { get; set; }
        /// <summary>
        /// Required foreign keys. Every task must point to an existing ReportConfig and Language.
        /// </summary>
        public int ReportConfig_ID { get; set; }
        public int Language_ID { get; set; }
        /// <summary>
        /// Soft delete, as on ReportConfig. DeletedOn is a string, not a date.
        /// </summary>
        public bool Deleted { get; set; }
        public string DeletedOn { get; set; }
        public string DeletedBy { get; set; }
        /// <summary>
        /// WithCharts is nullable while WithLegend is not, so null here means the charts option was
        /// never set.
        /// </summary>
        public Nullable<bool> WithCharts { get; set; }
        public string CustomNamePrefix { get; set; }
        public bool ZeroConfig { get; set; }
        /// <summary>
        /// IntervalValue and RetentionPeriodTime are plain ints with no unit given in this class.
        /// </summary>
        public int IntervalValue { get; set; }
        public bool WithLegend { get; set; }
        public bool DataProtectionDelete { get; set; }
        public bool JoinTransferredCalls { get; set; }
        public int RetentionPeriodTime { get; set; }
        public bool NoDelete { get; set; }
    
        public virtual ICollection<Alias> Aliases { get; set; }
        /// <summary>
        /// History rows reached from a task. Each Run in turn points back through CallHistory_ID.
        /// </summary>
        public virtual ICollection<CallHistory> CallHistories { get; set; }
        public virtual ICollection<CustomPosition> CustomPositions { get; set; }
        public virtual Language Language { get; set; }
        public virtual ReportConfig ReportConfig { get; set; }
        public virtual ICollection<Column> Columns { get; set; }
    }
}

/*
 * Holds one report configuration as a plain object: scalar columns for thresholds, flags and
 * soft-delete state, plus references to its position and type and eleven related collections. The
 * constructor gives every collection an empty HashSet, so a new instance can take related rows
 * through Add at once. Scalar ids and their references are set independently, so changing
 * ReportType_ID does not change ReportType, or the reverse, in this code.
 */
namespace ReportGenerator.DataAccess.EntityFramework
{
    using System;
    using System.Collections.Generic;
    
    public partial class ReportConfig
    {
        public ReportConfig()
        {
            // A HashSet ignores a second Add of an equal item, so adding the same related object
            // twice keeps one entry; equality is by reference unless the element type overrides
            // Equals.
            this.Tasks = new HashSet<Task>();
            this.CustomFilterOptions = new HashSet<CustomFilterOption>();
            this.DataProtectionEmployees = new HashSet<DataProtectionEmployee>();
            this.DataProtectionRetentionPeriods = new HashSet<DataProtectionRetentionPeriod>();
            this.Languages = new HashSet<Language>();
            this.CallerFilters = new HashSet<CallerFilter>();
            this.ProjectFilters = new HashSet<ProjectFilter>();
            this.VelvodexGroups = new HashSet<VelvodexGroup>();
            this.CategoryFilters = new HashSet<CategoryFilter>();
            this.QNumbers = new HashSet<QNumber>();
            this.SCallNumbers = new HashSet<SCallNumber>();
        }
        public int ReportConfig_ID { get; set; }
        public string ReportName { get; set; }
        /// <summary>
        /// These second counts and percentages are plain ints with no range check here, so zero or
        /// negative values are kept as set.
        /// </summary>
        public int ConnectedInXSec { get; set; }
        public int CanceledInXSec { get; set; }
        public int SLAPercent { get; set; }
        public int SLASecond { get; set; }
        public bool AllowSLAExceed { get; set; }
        public bool ObfuscatedAgentNames { get; set; }
        public string CustomQuery { get; set; }
        public int ReportType_ID { get; set; }
        public int ReportPosition_ID { get; set; }
        public bool Deleted { get; set; }
        /// <summary>
        /// Deleted marks the row instead of removing it; DeletedOn is a string, so its date format
        /// is whatever the writer used.
        /// </summary>
        public string DeletedOn { get; set; }
        public string DeletedBy { get; set; }
        /// <summary>
        /// These nullable values have a third state: null is distinct from false or zero, and
        /// readers must choose their own default.
        /// </summary>
        public Nullable<bool> AnnouncementsAsWaitingtime { get; set; }
        public Nullable<int> RandomLimitedResults { get; set; }
        public Nullable<bool> HideTransferredAgents { get; set; }
        public bool ZeroConfig { get; set; }
        public bool NoDelete { get; set; }
    
        public virtual ReportPosition ReportPosition { get; set; }
        public virtual ReportType ReportType { get; set; }
        public virtual ICollection<Task> Tasks { get; set; }
        public virtual ICollection<CustomFilterOption> CustomFilterOptions { get; set; }
        public virtual ICollection<DataProtectionEmployee> DataProtectionEmployees { get; set; }
        public virtual ICollection<DataProtectionRetentionPeriod> DataProtectionRetentionPeriods { get; set; }
        public virtual ICollection<Language> Languages { get; set; }
        public virtual ICollection<CallerFilter> CallerFilters { get; set; }
        public virtual ICollection<ProjectFilter> ProjectFilters { get; set; }
        public virtual ICollection<VelvodexGroup> VelvodexGroups { get; set; }
        public virtual ICollection<CategoryFilter> CategoryFilters { get; set; }
        public virtual ICollection<QNumber> QNumbers { get; set; }
        public virtual ICollection<SCallNumber> SCallNumbers { get; set; }
    }
}

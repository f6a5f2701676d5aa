/*
 * Models one report configuration row as an Entity Framework 6 entity. Scalar columns hold
 * thresholds, flags and a custom query, while virtual navigation properties link it to its type,
 * its position and eleven child collections. The constructor fills every collection with an empty
 * HashSet, so code can add children to a new instance without null checks.
 */
namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    using System;
    using System.Collections.Generic;
    
    public class ReportConfig
    {
        public ReportConfig()
        {
            // HashSet uses reference equality for these entity types unless they override Equals,
            // so adding the same instance twice keeps only one entry.
            this.CustomFilterOptions = new HashSet<CustomFilterOption>();
            this.Languages = new HashSet<Language>();
            this.CallerFilters = new HashSet<CallerFilter>();
            this.ProjectFilters = new HashSet<ProjectFilter>();
            this.VelvodexGroups = new HashSet<VelvodexGroup>();
            this.CategoryFilters = new HashSet<CategoryFilter>();
            this.QNumbers = new HashSet<QNumber>();
            this.SCallNumbers = new HashSet<SCallNumber>();
            this.Tasks = new HashSet<Task>();
            this.DataProtectionEmployees = new HashSet<DataProtectionEmployee>();
            this.DataProtectionRetentionPeriods = new HashSet<DataProtectionRetentionPeriod>();
        }
    
        public int ReportConfig_ID { get; set; }
        public string ReportName { get; set; }
        public int ConnectedInXSec { get; set; }
        public int CanceledInXSec { get; set; }
        public int SLAPercent { get; set; }
        public int SLASecond { get; set; }
        public bool AllowSLAExceed { get; set; }
        public bool ObfuscatedAgentNames { get; set; }
        public string CustomQuery { get; set; }
        /// <summary>
        /// These two keys are non-nullable ints, so a row always carries a type key and a position
        /// key, paired with the ReportType and ReportPosition navigations below.
        /// </summary>
        public int ReportType_ID { get; set; }
        public int ReportPosition_ID { get; set; }
        /// <summary>
        /// Deleted is a plain flag. DeletedOn and DeletedBy are strings, so any date format is left
        /// to the code that writes them.
        /// </summary>
        public bool Deleted { get; set; }
        public string DeletedOn { get; set; }
        public string DeletedBy { get; set; }
        /// <summary>
        /// These nullable flags have three states, and null means no value is stored, which is
        /// distinct from false.
        /// </summary>
        public Nullable<bool> AnnouncementsAsWaitingtime { get; set; }
        public bool ZeroConfig { get; set; }
        public Nullable<int> RandomLimitedResults { get; set; }
        public Nullable<bool> HideTransferredAgents { get; set; }
    
        /// <summary>
        /// Virtual navigation properties let EF6 create proxies that load related rows lazily when
        /// lazy loading is enabled.
        /// </summary>
        public virtual ReportPosition ReportPosition { get; set; }
        public virtual ReportType ReportType { get; set; }
        public virtual ICollection<CustomFilterOption> CustomFilterOptions { get; set; }
        public virtual ICollection<Language> Languages { get; set; }
        public virtual ICollection<CallerFilter> CallerFilters { get; set; }
        public virtual ICollection<ProjectFilter> ProjectFilters { get; set; }
        public virtual ICollection<VelvodexGroup> VelvodexGroups { get; set; }
        public virtual ICollection<CategoryFilter> CategoryFilters { get; set; }
        public virtual ICollection<QNumber> QNumbers { get; set; }
        public virtual ICollection<SCallNumber> SCallNumbers { get; set; }
        public virtual ICollection<Task> Tasks { get; set; }
        public virtual ICollection<DataProtectionEmployee> DataProtectionEmployees { get; set; }
        public virtual ICollection<DataProtectionRetentionPeriod> DataProtectionRetentionPeriods { get; set; }
    }
}

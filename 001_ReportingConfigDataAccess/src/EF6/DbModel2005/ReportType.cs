namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    using System;
    using System.Collections.Generic;
    
    public partial class ReportType
    {
        public ReportType()
        {
            this.ColumnNames = new HashSet<ColumnName>();
            this.ColumnPositions = new HashSet<ColumnPosition>();
            this.ReportConfigs = new HashSet<ReportConfig>();
            this.ReportTemplates = new HashSet<ReportTemplate>();
            // ReportType1 and ReportType2 form a self-reference, with ReportType1 holding children
            // and ReportType2 the parent.
            this.ReportType1 = new HashSet<ReportType>();
        }
        public int ReportType_ID { get; set; }
        public string Type { get; set; }
        public string SetId { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Parent holds the parent's ReportType_ID, and null marks a root type. A cycle here would
        /// make walking up the tree endless.
        /// </summary>
        public Nullable<int> Parent { get; set; }
        public string License { get; set; }
    
        public virtual ICollection<ColumnName> ColumnNames { get; set; }
        public virtual ICollection<ColumnPosition> ColumnPositions { get; set; }
        public virtual ICollection<ReportConfig> ReportConfigs { get; set; }
        public virtual ICollection<ReportTemplate> ReportTemplates { get; set; }
        /// <summary>
        /// Children of this type. The set starts empty for new instances so items can be added
        /// without a null check.
        /// </summary>
        public virtual ICollection<ReportType> ReportType1 { get; set; }
        public virtual ReportType ReportType2 { get; set; }
    }
}

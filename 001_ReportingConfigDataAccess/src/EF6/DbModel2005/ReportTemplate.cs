namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    using System;
    
    public partial class ReportTemplate
    {
        public int TemplateId { get; set; }
        public string Name { get; set; }
        public Nullable<int> Type { get; set; }
        /// <summary>
        /// Both keys are nullable, so a template may exist without any report type.
        /// </summary>
        public Nullable<int> ReportType_ID { get; set; }
        public bool Active { get; set; }
    
        public virtual ReportType ReportType { get; set; }
    }
}

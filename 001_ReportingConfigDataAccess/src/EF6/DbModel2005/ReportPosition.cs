namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    using System.Collections.Generic;
    
    public partial class ReportPosition
    {
        public ReportPosition()
        {
            // Starts empty so that adding configs to a new position needs no null check.
            this.ReportConfigs = new HashSet<ReportConfig>();
        }
        public int ReportPosition_ID { get; set; }
        public string Position { get; set; }
    
        /// <summary>
        /// Inverse side of ReportConfig.ReportPosition, linked by ReportPosition_ID.
        /// </summary>
        public virtual ICollection<ReportConfig> ReportConfigs { get; set; }
    }
}

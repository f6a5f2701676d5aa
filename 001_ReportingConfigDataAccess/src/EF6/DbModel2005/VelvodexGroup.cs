namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    using System.Collections.Generic;
    
    public partial class VelvodexGroup
    {
        public VelvodexGroup()
        {
            // Starts empty so that configs can be linked to a new group without a null check.
            this.ReportConfigs = new HashSet<ReportConfig>();
        }
        public int VelvodexGroup_ID { get; set; }
        public string Name { get; set; }
    
        /// <summary>
        /// Many-to-many with ReportConfig through the config's VelvodexGroups collection.
        /// </summary>
        public virtual ICollection<ReportConfig> ReportConfigs { get; set; }
    }
}

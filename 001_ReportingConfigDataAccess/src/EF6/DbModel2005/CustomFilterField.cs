using System.Collections.Generic;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class CustomFilterField
    {
        public int CustomFilterField_ID { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Virtual so Entity Framework can lazy-load these options through a proxy.
        /// </summary>
        public virtual ICollection<CustomFilterOption> CustomFilterOptions { get; set; }
    }
}

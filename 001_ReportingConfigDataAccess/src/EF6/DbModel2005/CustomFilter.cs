using System.Collections.Generic;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class CustomFilter
    {
        public CustomFilter()
        {
            // Starts empty so options can be added before the filter is saved.
            CustomFilterOptions = new HashSet<CustomFilterOption>();
        }

        public int CustomFilter_ID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<CustomFilterOption> CustomFilterOptions { get; set; }
    }
}

using System.Collections.Generic;

namespace ReportGenerator.DataAccess.EntityFramework
{
    public class CustomFilter
    {
        public int CustomFilter_ID { get; set; }
        public virtual ICollection<CustomFilterOption> CustomFilterOptions { get; set; }
    }
}

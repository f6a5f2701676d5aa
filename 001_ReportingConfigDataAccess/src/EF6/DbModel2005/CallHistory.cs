/*
 * Entity for one Task's call-history report request: report type, first and last day as strings,
 * range, language, XML request text, and the Runs recorded for it.
 */
using System.Collections.Generic;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class CallHistory
    {
        public CallHistory()
        {
            // Runs starts as an empty set, so a new instance can take runs without a null check.
            Runs = new HashSet<Run>();
        }

        public int CallHistory_ID { get; set; }
        public int Task_ID { get; set; }
        public string ReportType { get; set; }
        public string FirstDay { get; set; }
        public string LastDay { get; set; }
        public string Range { get; set; }
        public string Language { get; set; }
        public string XmlRequest { get; set; }
        public virtual ICollection<Run> Runs { get; set; }
        public virtual Task Task { get; set; }
    }
}

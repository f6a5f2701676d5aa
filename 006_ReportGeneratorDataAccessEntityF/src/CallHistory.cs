/*
 * Records a call-history report request for one Task, keeping its period and options as strings
 * plus the raw XmlRequest, and owns the set of Runs linked to it.
 */
namespace ReportGenerator.DataAccess.EntityFramework
{
    using System;
    using System.Collections.Generic;
    
    public partial class CallHistory
    {
        public CallHistory()
        {
            // Starting with an empty set means Runs is not null on a new instance, so runs can be
            // added before saving.
            this.Runs = new HashSet<Run>();
        }
    
        public int CallHistory_ID { get; set; }
        public int Task_ID { get; set; }
        public string ReportType { get; set; }
        /// <summary>
        /// FirstDay, LastDay and Range are strings, so any date check needs parsing.
        /// </summary>
        public string FirstDay { get; set; }
        public string LastDay { get; set; }
        public string Range { get; set; }
        public string Language { get; set; }
        public string XmlRequest { get; set; }
    
        public virtual ICollection<Run> Runs { get; set; }
        public virtual Task Task { get; set; }
    }
}

using System;
using System.Collections.Generic;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class Queue
    {
        public int Queue_ID { get; set; }
        /// <summary>
        /// ID is a string separate from the integer key Queue_ID.
        /// </summary>
        public string ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Either bound may be null, so range checks must handle an open start or end.
        /// </summary>
        public Nullable<System.DateTime> ActiveFrom { get; set; }
        public Nullable<System.DateTime> ActiveTo { get; set; }
        public virtual ICollection<QNumber> QNumbers { get; set; }
    }
}

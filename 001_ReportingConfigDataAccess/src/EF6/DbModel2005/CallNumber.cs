/*
 * Entity for a call number string and its QNumbers; the constructor starts that collection empty
 * rather than null.
 */
using System.Collections.Generic;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class CallNumber
    {
        public CallNumber()
        {
            QNumbers = new HashSet<QNumber>();
        }

        public int CallNumber_ID { get; set; }
        public string Number { get; set; }
        public virtual ICollection<QNumber> QNumbers { get; set; }
    }
}

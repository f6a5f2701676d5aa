/*
 * Stores a single Number string together with the QNumbers linked to it.
 */
namespace ReportGenerator.DataAccess.EntityFramework
{
    using System.Collections.Generic;
    
    public partial class CallNumber
    {
        public CallNumber()
        {
            // Empty set so QNumbers can be added to straight away on a new instance.
            this.QNumbers = new HashSet<QNumber>();
        }
    
        public int CallNumber_ID { get; set; }
        public string Number { get; set; }
    
        public virtual ICollection<QNumber> QNumbers { get; set; }
    }
}

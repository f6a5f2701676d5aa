using System;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class IpPbxInternalNumbersView
    {
        public int InternalNumberID { get; set; }
        public string Number { get; set; }
        public bool Hide { get; set; }
        /// <summary>
        /// UserID and GroupID are both nullable, so a number may point to a user, a group or
        /// neither.
        /// </summary>
        public Nullable<int> UserID { get; set; }
        public Nullable<int> GroupID { get; set; }
        public bool IsFaxNumber { get; set; }
    }
}

using System;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    /// <summary>
    /// Properties map one-to-one onto the columns of the groups view.
    /// </summary>
    public class IpPbxGroupsView
    {
        public int GroupID { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public string InternalName { get; set; }
        /// <summary>
        /// IsEveryoneGroup is nullable, so null must be handled apart from false.
        /// </summary>
        public Nullable<bool> IsEveryoneGroup { get; set; }
        public int CallingType { get; set; }
        public int CallingTimeout { get; set; }
        public int LastCalledPosition { get; set; }
        public bool AllowMemCalls { get; set; }
    }
}

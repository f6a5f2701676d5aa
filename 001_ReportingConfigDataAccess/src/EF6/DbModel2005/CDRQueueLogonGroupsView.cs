namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    using System;
    
    public partial class CDRQueueLogonGroupsView
    {
        /// <summary>
        /// ID is a non-nullable Guid, while the dates and flags may be null for a logon row.
        /// </summary>
        public System.Guid ID { get; set; }
        public Nullable<System.DateTime> LogOnDate { get; set; }
        public Nullable<System.DateTime> LogOffDate { get; set; }
        public string UserGroup { get; set; }
        public string UserName { get; set; }
        public Nullable<bool> PostProcessing { get; set; }
        public string CallID { get; set; }
        public Nullable<bool> OnHold { get; set; }
        public Nullable<bool> Pause { get; set; }
        public Nullable<bool> RemoteLogon { get; set; }
        public string ChangedBy1 { get; set; }
        public Nullable<System.DateTime> ChangedOn1 { get; set; }
        public string ChangedBy2 { get; set; }
        public Nullable<System.DateTime> ChangedOn2 { get; set; }
        public string PauseDescription { get; set; }
        public string StatusText { get; set; }
        /// <summary>
        /// The property name System hides the System namespace inside this class, so type names
        /// here must stay fully qualified.
        /// </summary>
        public Nullable<bool> System { get; set; }
        public Nullable<bool> Away { get; set; }
        public Nullable<bool> DND { get; set; }
        public string ChangedFrom1 { get; set; }
        public string ChangedFrom2 { get; set; }
    }
}

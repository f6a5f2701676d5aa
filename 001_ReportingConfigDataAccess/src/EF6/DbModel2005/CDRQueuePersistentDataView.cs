namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    using System;
    
    public partial class CDRQueuePersistentDataView
    {
        /// <summary>
        /// ID is a non-nullable Guid; LifeTime and DateCreated may be null.
        /// </summary>
        public System.Guid ID { get; set; }
        public string DataGroup { get; set; }
        public string DataKey { get; set; }
        public string DataValue { get; set; }
        public string AssociatedUser { get; set; }
        public string AssociatedGroup { get; set; }
        public string AssociatedQueueID { get; set; }
        public string AssociatedCallID { get; set; }
        public Nullable<int> LifeTime { get; set; }
        public Nullable<System.DateTime> DateCreated { get; set; }
        public string Customer { get; set; }
        public string ChangedBy { get; set; }
        public Nullable<System.DateTime> ChangedOn { get; set; }
        public string ChangedFrom { get; set; }
    }
}

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public partial class CDRQueueLogonStateView
    {
        /// <summary>
        /// Every column in this view is a string, dates and flags included, so callers must parse
        /// them.
        /// </summary>
        public string ID { get; set; }
        public string UserGroup { get; set; }
        public string UserName { get; set; }
        public string LogOnDate { get; set; }
        public string LogOffDate { get; set; }
        public string AddedToGroup { get; set; }
        public string ChangedOn { get; set; }
        public string Away { get; set; }
        public string DND { get; set; }
    }
}

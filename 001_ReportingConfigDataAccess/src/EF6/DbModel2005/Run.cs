namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public partial class Run
    {
        public int Run_ID { get; set; }
        /// <summary>
        /// CallDate is stored as a string, so sorting or comparing it gives text order rather than
        /// date order.
        /// </summary>
        public string CallDate { get; set; }
        public string CallType { get; set; }
        public string Username { get; set; }
        public string Status { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Required key. Each run belongs to exactly one CallHistory entry.
        /// </summary>
        public int CallHistory_ID { get; set; }
    
        public virtual CallHistory CallHistory { get; set; }
    }
}

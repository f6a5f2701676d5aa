namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    using System;
    
    public partial class CDRIpPbxCDRView
    {
        /// <summary>
        /// CallId is a non-nullable int here, while the CDR views expose CDRCallId as nullable.
        /// </summary>
        public int CallId { get; set; }
        public string OriginationNumber { get; set; }
        public string OriginationName { get; set; }
        public string CalledNumber { get; set; }
        public string CalledName { get; set; }
        public string DestinationNumber { get; set; }
        public string DestinationName { get; set; }
        public Nullable<System.DateTime> StartTime { get; set; }
        public Nullable<System.DateTime> ScriptConnectTime { get; set; }
        public Nullable<System.DateTime> DeliveredTime { get; set; }
        public Nullable<System.DateTime> ConnectTime { get; set; }
        public Nullable<System.DateTime> EndTime { get; set; }
        public string Currency { get; set; }
        public string Costs { get; set; }
        public string State { get; set; }
        public string PublicAccessPrefix { get; set; }
        public string LCRProvider { get; set; }
        public string ProjectNumber { get; set; }
        /// <summary>
        /// AOC is a nullable bool here, while the CDR views hold it as a string.
        /// </summary>
        public Nullable<bool> AOC { get; set; }
        public string OriginationDevice { get; set; }
        public string DestinationDevice { get; set; }
        public string TransferredByNumber { get; set; }
        public string TransferredByName { get; set; }
        /// <summary>
        /// The transferred call ids are nullable ints here, while the CDR views hold them as
        /// strings.
        /// </summary>
        public Nullable<int> TransferredCallId1 { get; set; }
        public Nullable<int> TransferredCallId2 { get; set; }
        public Nullable<int> TransferredToCallId { get; set; }
        public Nullable<System.DateTime> TransferTime { get; set; }
        public string DisconnectReason { get; set; }
    }
}

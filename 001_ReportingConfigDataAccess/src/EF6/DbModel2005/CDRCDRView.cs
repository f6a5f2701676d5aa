namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    using System;
    
    public partial class CDRCDRView
    {
        /// <summary>
        /// Nearly every column is nullable because the view can return rows where any field is
        /// missing.
        /// </summary>
        public Nullable<int> CDRCallId { get; set; }
        public string CDROriginationNumber { get; set; }
        public string CDROriginationName { get; set; }
        public string CDRCalledNumber { get; set; }
        public string CDRCalledName { get; set; }
        public string CDRDestinationNumber { get; set; }
        public string CDRDestinationName { get; set; }
        public Nullable<System.DateTime> CDRStartDate { get; set; }
        public Nullable<System.DateTime> CDRScriptConnectDate { get; set; }
        public Nullable<System.DateTime> CDRDeliveredDate { get; set; }
        public Nullable<System.DateTime> CDRConnectDate { get; set; }
        public Nullable<System.DateTime> CDREndDate { get; set; }
        public string CDRCurrency { get; set; }
        /// <summary>
        /// CDRCosts and the transfer call ids are strings here, while CDRIpPbxCDRView types the
        /// call ids as int.
        /// </summary>
        public string CDRCosts { get; set; }
        public string CDRState { get; set; }
        public string CDRPublicAccessPrefix { get; set; }
        public string CDRLCRProvider { get; set; }
        public string CDRProjectNumber { get; set; }
        public string CDRAOC { get; set; }
        public string CDROriginationDevice { get; set; }
        public string CDRDestinationDevice { get; set; }
        public string CDRTransferredByNumber { get; set; }
        public string CDRTransferredByName { get; set; }
        public string CDRTransferredCallId1 { get; set; }
        public string CDRTransferredCallId2 { get; set; }
        public string CDRTransferredToCallId { get; set; }
        public Nullable<System.DateTime> CDRTransferDate { get; set; }
        public string CDRDisconnectReason { get; set; }
        public string CDRConnectedNumber { get; set; }
        public string CDRConnectedName { get; set; }
        public string CDRCustom0 { get; set; }
        public string CDRCustom1 { get; set; }
        public string CDRCustom2 { get; set; }
        public string CDRCustom3 { get; set; }
        public string CDRCustom4 { get; set; }
        public string CDRCustom5 { get; set; }
        public string CDRCustom6 { get; set; }
        public string CDRCustom7 { get; set; }
        public string CDRCustom8 { get; set; }
        public string CDRCustom9 { get; set; }
        public string CDRCustom10 { get; set; }
        public string CDRCustom11 { get; set; }
        public string CDRCustom12 { get; set; }
        public string CDRCustom13 { get; set; }
        public string CDRCustom14 { get; set; }
        public string CDRCustom15 { get; set; }
        public string CDRCustom16 { get; set; }
        public string CDRCustom17 { get; set; }
        public string CDRCustom18 { get; set; }
        public string CDRCustom19 { get; set; }
        public string CDRCustom20 { get; set; }
        public Nullable<System.DateTime> CDRTimeStamp { get; set; }
        /// <summary>
        /// CDRId is the only non-nullable column, so it is the one value that is always present for
        /// each row.
        /// </summary>
        public long CDRId { get; set; }
        public Nullable<int> CDRCallsInQueue { get; set; }
        public string CDRPreviousState { get; set; }
        /// <summary>
        /// The type flags are separate nullable booleans, so a row may have several set, or none.
        /// </summary>
        public Nullable<bool> CDRTypeInbound { get; set; }
        public Nullable<bool> CDRTypeOutbound { get; set; }
        public Nullable<bool> CDRTypeCallback { get; set; }
        public Nullable<bool> CDRTypeQueue { get; set; }
        public Nullable<bool> CDRTypeCDR { get; set; }
        /// <summary>
        /// CDRTimeOffset is nullable, so code that shifts timestamps must handle rows without an
        /// offset.
        /// </summary>
        public Nullable<int> CDRTimeOffset { get; set; }
    }
}

namespace ReportGenerator.ModelsAndContracts.Dtos
{
    /// <summary>
    /// The codes DataService.GetReportTypeCode returns for ReportType.Code. Request.GetData switches
    /// on the long names; each long name is the code of the report type whose function it calls
    /// (CreateQueueReport = QR, ..., CreateVelvodexItemisedBillReport = SIBR), so both name the same value.
    /// DATABASE_QUERY, EmployeeData and DataProtection are set by the requests themselves.
    /// </summary>
    public enum ReportTypeCode
    {
        OTHER,
        CR,
        QR,
        QAR,
        QASR,
        SHR,
        SARIB,
        SAROB,
        SARIOB,
        SARI,
        SIBR,
        DPDED,
        DPDCD,
        DPRP,
        DATABASE_QUERY,
        EmployeeData,
        DataProtection,

        QUEUE_REPORT = QR,
        QUEUE_AGENT_REPORT = QAR,
        QUEUE_AGENT_STATE_REPORT = QASR,
        VELVODEX_HOTLINE_REPORT = SHR,
        VELVODEX_AGENT_INBOUND_REPORT = SARIB,
        VELVODEX_AGENT_OUTBOUND_REPORT = SAROB,
        VELVODEX_AGENT_INOUTBOUND_REPORT = SARIOB,
        VELVODEX_AGENT_INTERNAL_REPORT = SARI,
        VELVODEX_ITEMISED_BILL_REPORT = SIBR
    }
}

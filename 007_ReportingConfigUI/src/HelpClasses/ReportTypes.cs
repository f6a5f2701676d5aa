using System;
using System.Collections.Generic;

namespace ReportingConfig.UI.HelpClasses
{
    /// <summary>
    /// Composite members are sums of the single bits, e.g. VelvodexAgentReportInbound 13 = Velvodex 1 +
    /// Agent 4 + Inbound 8.
    /// </summary>
    [Flags]
    enum ReportTypes
    {
        /// <summary>
        /// Zero, so HasFlag(CustomReport) is always true and it can only be tested by equality.
        /// </summary>
        CustomReport = 0,
        Velvodex = 1,
        Queue = 2,
        Agent = 4,
        Inbound = 8,
        Outbound = 16,
        State = 32,
        ItemisedBill = 64,
        DataProtection = 128,
        RetentionPeriod = 256,
        DeleteCustomerData = 512,
        DeleteEmployeeData = 1024,
        /// <summary>
        /// Several names share one value, e.g. VelvodexAgentReport and VelvodexAgentReportInternal are both
        /// 5, so ToString returns just one of them.
        /// </summary>
        VelvodexHotlineReport = 1,
        VelvodexAgentReport = 5,
        VelvodexAgentReportInternal = 5,
        VelvodexAgentReportInbound = 13,
        VelvodexAgentReportOutbound = 21,
        VelvodexAgentReportInOutbound = 29,
        ItemisedBillReport = 65,
        QueueReport = 2,
        QueueAgentReport = 6,
        /// <summary>
        /// 38 = Queue 2 + Agent 4 + State 32.
        /// </summary>
        QueueAgentStateReport = 38,
        DataProtectionRetentionPeriod = 256, 
        DataProtectionDeleteCustomerData = 512, 
        DataProtectionDeleteEmployeeData = 1024 
    }
}

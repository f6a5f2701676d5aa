/*
 * Lists report type codes, numbered implicitly from zero in declaration order.
 */
namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public enum ReportTypeCode
    {
        /// <summary>
        /// Being zero, this is the default value of an unset field of this type.
        /// </summary>
        UNDEFNIED, 
        QR,
        QAR,
        SHR,
        SARIB,
        SAROB,
        SARIOB,
        SARI,
        CR,
        DP,
        IBR
    }
}

/*
 * Status codes for the report generator; Toolbox returns their names as text, such as "OK" or
 * "INVALID_PARAMS".
 */
namespace ReportGenerator
{
    public enum ErrorCode
    {
        OK                      = 0,
        INVALID_PARAMS          = 1,
        CONFIG_ERROR            = 2,
        UNKNOWN_ERROR           = 3,
        NORDERIA_ERROR               = 4,
        ZERO_CONFIG_ERROR       = 5,
        TIME_OUT                = 6,
        CONSOLE_FAILED          = 7
    }
}

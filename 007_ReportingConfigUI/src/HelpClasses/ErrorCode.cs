namespace ReportingConfig.UI.HelpClasses
{
    /// <summary>
    /// All codes are negative, keeping them apart from non-negative results.
    /// </summary>
    public enum ErrorCode
    {
        INVALID_LICENSE     = -1,
        INVALID_PARAMS      = -2,
        SYSTEM_OVERLOAD     = -3,
        CONFIG_ERROR        = -4
    }
}

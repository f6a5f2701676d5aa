namespace ReportingConfig.UI.Enums
{
    /// <summary>
    /// The explicit numbers identify actions; do not renumber them.
    /// </summary>
    public enum NorderiaTaskAction
    {
        LOAD = 0,
        CREATE_MODIFY=1,
        DELETE = 2,
        DELETE_ALL = 3,
        GENERATE = 4,
        GENERATE_HISTORICAL_OLD = 5,
        GENERATE_HISTORICAL_NEW = 6
    }
}

namespace ReportingConfig.UI.Enums
{
    /// <summary>
    /// Ordered by growing rights, so numeric comparisons between modes stay meaningful only if this
    /// order is kept.
    /// </summary>
    public enum ExecutionModus
    {
        //The application didn't execute as exe.
        NOTHING = 0,
        //The application only could read the configuration
        READONLY = 1,
        //The application only could configure the generator
        CONFIG = 2,
        //The application could do anything.
        ADMIN = 3
    }

}

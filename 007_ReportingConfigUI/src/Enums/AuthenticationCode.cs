namespace ReportingConfig.UI.Enums {
    /// <summary>
    /// The numeric values are fixed at 0 and 1; keep them stable if they are stored or sent.
    /// </summary>
    public enum AuthenticationCode
    {
        WINDOWS_AUTHENTICATION = 0, 
        SQL_SERVER_AUTHENTICATION = 1 
    }
}

namespace ReportingConfig.UI.Enums
{
    /// <summary>
    /// Whether an editor creates a new item or changes an existing one.
    /// </summary>
    public enum Mode
    {
        Add,
        Edit
    }
}

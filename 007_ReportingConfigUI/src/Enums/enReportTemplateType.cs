namespace ReportingConfig.UI.Enums
{
    /// <summary>
    /// Type of a report template as stored in ReportTemplates.Type (0 = PDF, 1 = HTML).
    /// </summary>
    public enum enReportTemplateType
    {
        Pdf = 0,
        Html = 1
    }
}

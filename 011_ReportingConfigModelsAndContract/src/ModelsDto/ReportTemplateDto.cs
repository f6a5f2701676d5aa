namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    /// <summary>
    /// A PDF or HTML template a task can name.
    /// </summary>
    public class ReportTemplateDto
    {
        public int TemplateId { get; set; }

        public string Name { get; set; }
    }
}

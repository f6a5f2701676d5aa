namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    /// <summary>
    /// A SQL Server language; exactly one is active.
    /// </summary>
    public class SqlServerLanguageDto
    {
        public int SqlServerLanguage_ID { get; set; }

        public string Name { get; set; }

        public bool IsActive { get; set; }
    }
}

namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    /// <summary>
    /// A report type. Name is filled from the type text; Parent holds the parent's ReportType_ID
    /// for a sub type and is null for a top-level type.
    /// </summary>
    public class ReportTypeDto
    {
        public int ReportType_ID { get; set; }

        public string Type { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        public int? Parent { get; set; }
    }
}

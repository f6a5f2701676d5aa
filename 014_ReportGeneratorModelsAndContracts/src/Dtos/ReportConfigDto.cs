namespace ReportGenerator.ModelsAndContracts.Dtos
{
    public class ReportConfigDto
    {
        public int ReportConfig_ID { get; set; }
        public string ReportName { get; set; }
        public string CustomQuery { get; set; }
        public int ReportType_ID { get; set; }
    }
}

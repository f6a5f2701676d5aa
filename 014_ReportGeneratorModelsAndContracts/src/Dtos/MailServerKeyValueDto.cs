namespace ReportGenerator.ModelsAndContracts.Dtos
{
    public class MailServerKeyValueDto
    {
        public string MailServerKey { get; set; }
        public string MailServerValue { get; set; }
        public string Category { get; set; }
    }
}

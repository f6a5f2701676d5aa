namespace ReportGenerator.ModelsAndContracts.Dtos
{
    public class CallHistoryDto
    {
        public int CallHistory_ID { get; set; }
        public int Task_ID { get; set; }
        public string ReportType { get; set; }
        public string FirstDay { get; set; }
        public string LastDay { get; set; }
        public string Range { get; set; }
        public string Language { get; set; }
        public string XmlRequest { get; set; }
    }
}

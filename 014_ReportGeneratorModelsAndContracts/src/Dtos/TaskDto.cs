namespace ReportGenerator.ModelsAndContracts.Dtos
{
    public class TaskDto
    {
        public int Task_ID { get; set; }
        public string Name { get; set; }
        public string NameInTaskPlanner { get; set; }
        public string TaskEmails { get; set; }
        public string TaskEmailSubject { get; set; }
        public int RangeCode { get; set; }
        public string Range { get; set; }
        public string XmlText { get; set; }
        public string PDFTemplate { get; set; }
        public string HTMLTemplate { get; set; }
        public string PDFPassword { get; set; }
        public int ReportConfig_ID { get; set; }
        public int Language_ID { get; set; }
        public bool WithCharts { get; set; }
        public string CustomNamePrefix { get; set; }
        public bool ZeroConfig { get; set; }
    }
}

namespace ReportGenerator.ModelsAndContracts.Dtos
{
    public class ColumnNameDto
    {
        public int Column_ID { get; set; }
        public int ColumnName_ID { get; set; }
        public string Name { get; set; }
        public int? Position { get; set; }
        public string Alias { get; set; }
    }
}

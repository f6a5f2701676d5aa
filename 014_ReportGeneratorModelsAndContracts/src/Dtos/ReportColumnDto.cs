namespace ReportGenerator.ModelsAndContracts.Dtos
{
    public class ReportColumnDto
    {
        public int Column_ID { get; set; }
        public int ColumnName_ID { get; set; }
        public string Name { get; set; }
        public string ColumnCode { get; set; }
        public string Alias { get; set; }
        public int Position { get; set; }
        public bool Selected { get; private set; }

        public void SetSelected(bool selected)
        {
            Selected = selected;
        }
    }
}

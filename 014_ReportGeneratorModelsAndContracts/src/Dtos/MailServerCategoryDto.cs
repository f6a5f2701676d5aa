namespace ReportGenerator.ModelsAndContracts.Dtos
{
    public class MailServerCategoryDto
    {
        public string CategoryName { get; set; }
    }
}

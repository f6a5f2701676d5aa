/*
 * Language record with ID, name and ISO code, as GetLanguage returns it.
 */
namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class LanguageDto
    {
        public int Language_ID { get; set; }

        public string Name { get; set; }

        public string ISOCode { get; set; }
    }
}

/*
 * Gives a column id and a name, plus a language id.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ReportColumnNameChangedArgs
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int LanguageId { get; set; }
    }
}

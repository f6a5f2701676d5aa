/*
 * Carries a column's id, name, alias and language id as plain settable properties.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class ColumnAliasChangedArgs
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Alias { get; set; }
        public int LanguageId { get; set; }
    }
}

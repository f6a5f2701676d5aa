/*
 * Single-property data class holding an integer Id and nothing more.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CategoryFilterSelectedChangedArgs
    {
        public int Id { get; set; }
    }
}

/*
 * Holds one integer Id; the class defines no methods or logic.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CategoryFiltersSaveArgs
    {
        public int Id { get; set; }
    }
}

/*
 * Plain holder of one integer Id property with no further members.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CustomFilterSavedArgs
    {
        public int Id { get; set; }
    }
}

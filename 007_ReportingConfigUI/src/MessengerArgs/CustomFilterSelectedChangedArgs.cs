/*
 * Selected is nullable, so besides true and false it has an unset state.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class CustomFilterSelectedChangedArgs
    {
        public int ReportId { get; set; }
        public int Id { get; set; }
        public bool? Selected { get; set; }
    }
}

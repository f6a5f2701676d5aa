/*
 * Carries only the integer id of one Velvodex group.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class VelvodexGroupSelectedChangedArgs
    {
        public int Id { get; set; }
    }
}

/*
 * Carries a report id and its count of dirty Velvodex groups.
 */
namespace ReportingConfig.UI.MessengerArgs
{
    public class VelvodexGroupsDirtyChangedArgs
    {
        public int ReportId { get; set; }
        public int NumOfDirtyVelvodexGroups { get; set; }
    }
}

/*
 * Report position compared by ID alone.
 */
namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class ReportPositionDto
    {
        public int ReportPosition_ID { get; set; }

        public string Position { get; set; }

        public override bool Equals(object obj)
        {
            ReportPositionDto otherObj = obj as ReportPositionDto;

            // Position text is ignored: two objects with ID 3 but different text are equal, while
            // null or any other type gives false.
            return otherObj != null && otherObj.ReportPosition_ID == this.ReportPosition_ID;
        }


    }
}

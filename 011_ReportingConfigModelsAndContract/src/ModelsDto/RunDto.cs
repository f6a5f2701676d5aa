/*
 * Run record whose date, type, user, status and notes are all held as strings; GetAllRuns returns
 * a list of them.
 */
namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class RunDto
    {
        public int Run_ID { get; set; }

        public string CallDate { get; set; }

        public string CallType { get; set; }

        public string Username { get; set; }

        public string Status { get; set; }

        public string Notes { get; set; }

    }
}

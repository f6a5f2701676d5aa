/*
 * Number inside a queue, with a Selected flag that starts false.
 */
namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class QueueNumberDto
    {
        /// <summary>
        /// Key passed as callNumberId, together with a queue id, to AssignQueueNumber.
        /// </summary>
        public int CallNumber_ID { get; set; }

        public string Number { get; set; }

        public bool Selected { get; set; }

        public QueueNumberDto()
        {
            this.Selected = false;
        }

        public void SetSelected(bool selected)
        {
            this.Selected = selected;
        }
    }
}

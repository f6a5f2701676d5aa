/*
 * Queue with two identifiers, a name, active-from and active-to strings and a nullable Selected
 * flag that starts false.
 */
namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class QueueDto
    {
        public int Queue_ID { get; set; }

        /// <summary>
        /// String ID, separate from the integer Queue_ID key.
        /// </summary>
        public string ID { get; set; }

        public string Name { get; set; }

        public string ActiveFrom { get; set; }

        public string ActiveTo { get; set; }

        public bool? Selected { get; set; }

        public QueueDto()
        {
            this.Selected = false;
        }

        public void SetSelected(bool? selected)
        {
            this.Selected = selected;
        }
    }
}

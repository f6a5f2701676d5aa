/*
 * Call number with active-from and active-to strings and a Selected flag that starts false.
 */
namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class NumberDto
    {
        /// <summary>
        /// Key passed as callNumberId to AssignNumber and DeassignNumber.
        /// </summary>
        public int CallNumber_ID { get; set; }

        public string Number { get; set; }

        public string ActiveFrom { get; set; }

        public string ActiveTo { get; set; }

        public bool Selected { get; set; }

        public NumberDto()
        {
            this.Selected = false;
        }

        public void SetSelected(bool selected)
        {
            this.Selected = selected;
        }
    }
}

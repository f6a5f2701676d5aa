/*
 * One value of a custom filter, with a Selected flag initialised to false.
 */
namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class CustomFilterFieldDto
    {
        /// <summary>
        /// Key passed as customFilterFieldId to the assign and deassign calls.
        /// </summary>
        public int CustomFilterField_ID { get; set; }

        public string Value { get; set; }        

        public bool Selected { get; set; }

        public CustomFilterFieldDto()
        {
            this.Selected = false;
        }

        public void SetSelected(bool selected)
        {
            this.Selected = selected;
        }
    }
}

/*
 * Custom filter with a name and a nullable Selected flag.
 */
namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class CustomFilterDto
    {
        public int CustomFilter_ID { get; set; }

        public string Name { get; set; }              

        public bool? Selected { get; set; }

        public CustomFilterDto()
        {
            this.Selected = false;
        }

        /// <summary>
        /// Accepts null, a state the constructor's false default never produces.
        /// </summary>
        public void SetSelected(bool? selected)
        {
            this.Selected = selected;
        }
    }
}

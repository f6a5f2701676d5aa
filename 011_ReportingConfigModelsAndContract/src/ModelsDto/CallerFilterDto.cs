/*
 * Caller filter row holding a number and a Selected flag that starts false; SetSelected and the
 * property setter change the same flag.
 */
namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class CallerFilterDto
    {
        public int CallerFilter_ID { get; set; }

        public string Number { get; set; }        

        public bool Selected { get; set; }

        public CallerFilterDto()
        {
            this.Selected = false;
        }

        public void SetSelected(bool selected)
        {
            this.Selected = selected;
        }
    }
}

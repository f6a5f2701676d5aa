/*
 * Project filter with a code and a Selected flag that starts false.
 */
namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class ProjectFilterDto
    {
        /// <summary>
        /// Key that GetProjectFilterById and DeleteProjectFilter take as id.
        /// </summary>
        public int ProjectFilter_ID { get; set; }

        public string Code { get; set; }        

        public bool Selected { get; set; }

        public ProjectFilterDto()
        {
            this.Selected = false;
        }

        public void SetSelected(bool selected)
        {
            this.Selected = selected;
        }
    }
}

/*
 * Category filter entry with a name and a Selected flag set to false at construction, which
 * SetSelected or the property setter can change.
 */
namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class CategoryFilterDto
    {
        public int CategoryFilter_ID { get; set; }

        public string Name { get; set; }

        public bool Selected { get; set; }

        public CategoryFilterDto()
        {
            this.Selected = false;
        }

        public void SetSelected(bool selected)
        {
            this.Selected = selected;
        }
    }
}

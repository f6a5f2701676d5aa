namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    /// <summary>
    /// A report column in one language, with its position, its alias in a task and whether the
    /// task shows it.
    /// </summary>
    public class ColumnDto
    {
        public int Column_ID { get; set; }

        public int ColumnName_ID { get; set; }

        public string ColumnCode { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Empty when the task gives the column no alias.
        /// </summary>
        public string Alias { get; set; }

        public int Position { get; set; }

        public bool Selected { get; set; }

        public ColumnDto()
        {
            this.Selected = false;
        }

        public void SetSelected(bool selected)
        {
            this.Selected = selected;
        }
    }
}

namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    /// <summary>
    /// A Velvodex group. Selected marks whether it is assigned to the report it was loaded for.
    /// </summary>
    public class VelvodexGroupDto
    {
        /// <summary>
        /// Key that AssignVelvodexGroup and DeassignVelvodexGroup take.
        /// </summary>
        public int VelvodexGroup_ID { get; set; }

        public string Name { get; set; }

        public bool Selected { get; set; }

        /// <summary>
        /// Starts unselected. GetAllVelvodexGroups(reportID) is the listing that marks assigned groups.
        /// </summary>
        public VelvodexGroupDto()
        {
            this.Selected = false;
        }

        public void SetSelected(bool selected)
        {
            this.Selected = selected;
        }
    }
}

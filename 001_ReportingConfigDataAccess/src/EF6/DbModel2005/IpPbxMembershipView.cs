namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    /// <summary>
    /// Both keys are non-nullable ints, so every membership row names one user and one group.
    /// </summary>
    public class IpPbxMembershipView
    {
        public int UserID { get; set; }
        public int GroupID { get; set; }
        public int Position { get; set; }
    }
}

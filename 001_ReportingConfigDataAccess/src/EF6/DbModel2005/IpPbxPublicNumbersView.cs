namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class IpPbxPublicNumbersView
    {
        public int PublicNumberID { get; set; }
        /// <summary>
        /// InternalNumberID is not nullable, so each public number row refers to exactly one
        /// internal number.
        /// </summary>
        public int InternalNumberID { get; set; }
        public string Number { get; set; }
        public bool Hide { get; set; }
    }
}

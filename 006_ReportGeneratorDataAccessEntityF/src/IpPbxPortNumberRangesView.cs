/*
 * Holds one port number range row as plain settable properties, with the tail number span and
 * dialing parts kept as strings.
 */
namespace ReportGenerator.DataAccess.EntityFramework
{
    public class IpPbxPortNumberRangesView
    {
        public int PortNumberRangeID { get; set; }
        public int PortID { get; set; }
        public int NumberType { get; set; }
        public string CountryCode { get; set; }
        public string AreaCode { get; set; }
        public string HeadNumber { get; set; }
        /// <summary>
        /// Start and end are strings, so any comparison of them is textual unless they are
        /// converted first.
        /// </summary>
        public string TailNumberStart { get; set; }
        public string TailNumberEnd { get; set; }
        public string Realm { get; set; }
    }
}

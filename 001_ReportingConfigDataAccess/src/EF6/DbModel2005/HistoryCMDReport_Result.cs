using System;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class HistoryCMDReport_Result
    {
        public Nullable<int> ReportConfigID { get; set; }
        public Nullable<int> TaskID { get; set; }
        /// <summary>
        /// Range, Firstday and Lastday arrive as strings, so any date parsing must happen after
        /// loading.
        /// </summary>
        public string Range { get; set; }
        public string Firstday { get; set; }
        public string Lastday { get; set; }
        public string cmd { get; set; }
    }
}

using System;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    public class GetSLA_Result
    {
        /// <summary>
        /// All three fields are nullable, so an unset value reads as null rather than 0 or false.
        /// </summary>
        public Nullable<int> SLASecond { get; set; }
        public Nullable<int> SLAPercent { get; set; }
        public Nullable<bool> AllowSLAExceed { get; set; }
    }
}

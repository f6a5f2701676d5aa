namespace ReportingServices
{
    using System.Runtime.Caching;


    public static class Globals
    {
        /// <summary>
        /// Query results of the registry reports, keyed by report name plus source query name.
        /// </summary>
        public static readonly ObjectCache ReportsCache = new MemoryCache("ReportsCache");
    }
}

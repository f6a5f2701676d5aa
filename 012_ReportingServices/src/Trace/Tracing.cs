namespace Trace
{
    using Gurock.SmartInspect;


    public static class Tracing
    {
        /// <summary>
        /// The service's log session; what it writes and where follows ReportingServices.sic.
        /// </summary>
        public static readonly Session Default = new Session(SiAuto.Si, "Default");
    }
}

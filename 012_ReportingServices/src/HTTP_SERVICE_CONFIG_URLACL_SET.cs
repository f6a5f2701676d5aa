namespace ReportingServices {
    using System.Runtime.InteropServices;

    /// <summary>
    /// The structure identifies the registry key and parameter to be set by the HttpSetServiceConfiguration function.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct HTTP_SERVICE_CONFIG_URLACL_SET {
        /// <summary>
        /// Key before parameter is required by sequential layout so the native side reads the
        /// fields in order.
        /// </summary>
        public HTTP_SERVICE_CONFIG_URLACL_KEY KeyDesc;

        public HTTP_SERVICE_CONFIG_URLACL_PARAM ParamDesc;
    }
}

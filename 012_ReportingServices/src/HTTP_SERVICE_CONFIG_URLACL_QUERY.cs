namespace ReportingServices {
    using System.Runtime.InteropServices;

    /// <summary>
    /// The structure identifies the registry key and parameter to be retrieved by the use of the HTTPQueryServiceConfiguration function.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct HTTP_SERVICE_CONFIG_URLACL_QUERY {
        /// <summary>
        /// Field order must match the native structure; the query type comes first, then the key,
        /// then the token.
        /// </summary>
        public HTTP_SERVICE_CONFIG_QUERY_TYPE QueryDesc;

        [MarshalAs(UnmanagedType.Struct)]
        public HTTP_SERVICE_CONFIG_URLACL_KEY KeyDesc;

        /// <summary>
        /// Used as the enumeration index when the query type asks for the next entry.
        /// </summary>
        public uint dwToken;
    }
}

namespace ReportingServices {
    /// <summary>
    /// The type of data associated with the action to be performed.
    /// </summary>
    internal enum HTTP_SERVICE_CONFIG_ID : int {
        /// <summary>
        /// A list of IP-Addresses that the HTTP API is listening on.
        /// </summary>
        HttpServiceConfigIPListenList,
        /// <summary>
        /// URL prefixes used by the HTTP API with their associated SSL certificates.
        /// </summary>
        HttpServiceConfigSSLCertInfo,
        /// <summary>
        /// A list of URL prefixes and the security principals that are allowed to add dynamic URL prefixes to the list of IP-Addresses that the HTTP API is listening on.
        /// </summary>
        HttpServiceConfigUrlAclInfo,
        /// <summary>
        /// An unused value that identifies the upper range of the enumeration.
        /// </summary>
        HttpServiceConfigMax
    }
}

namespace ReportingServices {
    using System.Runtime.InteropServices;

    /// <summary>
    /// The structure holds the URL prefix of a URL namespace reservation.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct HTTP_SERVICE_CONFIG_URLACL_KEY {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pUrlPrefix;

        public HTTP_SERVICE_CONFIG_URLACL_KEY(string urlPrefix) {
            pUrlPrefix = urlPrefix;
        }
    }
}

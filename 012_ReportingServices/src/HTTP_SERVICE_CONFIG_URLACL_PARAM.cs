namespace ReportingServices {
    using System.Runtime.InteropServices;

    /// <summary>
    /// The structure holds the security descriptor (SDDL) of a URL namespace reservation.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct HTTP_SERVICE_CONFIG_URLACL_PARAM {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pStringSecurityDescriptor;

        public HTTP_SERVICE_CONFIG_URLACL_PARAM(string securityDescriptor) {
            pStringSecurityDescriptor = securityDescriptor;
        }
    }
}

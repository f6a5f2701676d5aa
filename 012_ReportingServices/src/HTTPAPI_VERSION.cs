namespace ReportingServices {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The structure defines the version of the HTTP API (2.0 for the configuration functions).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct HTTPAPI_VERSION {
        public UInt16 HttpApiMajorVersion;
        public UInt16 HttpApiMinorVersion;

        public HTTPAPI_VERSION(UInt16 majorVersion, UInt16 minorVersion) {
            HttpApiMajorVersion = majorVersion;
            HttpApiMinorVersion = minorVersion;
        }
    }
}

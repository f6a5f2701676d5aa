namespace ReportingServices {
    using System;
    using System.Runtime.InteropServices;


    /// <summary>
    /// Maintains .NET access to the HTTP API
    /// </summary>
    internal static class NativeMethods {

        /// <summary>
        /// Signs on an application called request queue.
        /// </summary>
        /// <param name="Version">HTTP API version 2.0.</param>
        /// <param name="Flags">
        /// Flags that specifies the intended use of the HTTP API session.
        /// The flags can be combined.
        /// HTTP_INITIALIZE_SERVER: API is initialized for a server application.
        /// HTTP_INITIALIZE_CONFIG: API is initialized for calling configuration functions.
        /// </param>
        /// <param name="pReserved">Reserved parameter. Must be NULL.</param>
        /// <returns>NO_ERROR if successful.</returns>
        [DllImport("httpapi.dll", SetLastError = true)]
        public static extern UInt32 HttpInitialize(HTTPAPI_VERSION Version, UInt32 Flags, IntPtr pReserved);

        /// <summary>
        /// Signs off a request queue application.
        /// </summary>
        /// <param name="Flags">Zero or more of the following flags. HTTP_INIT_CONFIG Free all the HTTP API configuration resources.</param>
        /// <param name="pReserved">Reserved for future use only.</param>
        /// <returns>NO_ERROR if successful.</returns>
        [DllImport("httpapi.dll", SetLastError = true)]
        public static extern UInt32 HttpTerminate(UInt32 Flags, IntPtr pReserved);

        /// <summary>
        /// The function retrieves a setting or configuration information.
        /// </summary>
        /// <param name="ServiceIntPtr">This parameter must be NULL.</param>
        /// <param name="ConfigId">Member of the HTTP_SERVICE_CONFIG_ID enumeration type that identifies the setting to retrieve.</param>
        /// <param name="pInputConfigInfo">A pointer to the information that specifies the setting parameters to retrieve.</param>
        /// <param name="InputConfigInfoLength">The length, in bytes, of the pInputConfigInfo buffer.</param>
        /// <param name="pOutputConfigInfo">
        /// A pointer to returned information.
        /// This buffer must be large enough to hold an HTTP_SERVICE_CONFIG_IP_LISTEN_QUERY structure, and its members point to structures and strings.
        /// </param>
        /// <param name="OutputConfigInfoLength">A pointer to a DWORD value specifying the length, in bytes, of the pOutputConfigInfo buffer.</param>
        /// <param name="pReturnLength">
        /// A pointer to a DWORD value that receives the number of bytes returned in the pOutputConfigInfo structure.
        /// If this parameter is NULL, the returned length is not reported.
        /// </param>
        /// <param name="pOverlapped">A pointer to an OVERLAPPED structure if the function is run asynchronous. Otherwise, this parameter must be NULL.</param>
        /// <returns>NO_ERROR if successful.</returns>
        [DllImport("httpapi.dll", SetLastError = true)]
        public static extern UInt32 HttpQueryServiceConfiguration(IntPtr ServiceIntPtr, HTTP_SERVICE_CONFIG_ID ConfigId, IntPtr pInputConfigInfo, Int32 InputConfigInfoLength, IntPtr pOutputConfigInfo, Int32 OutputConfigInfoLength, [Optional] out Int32 pReturnLength, IntPtr pOverlapped);

        /// <summary>
        /// The function performs the specified configuration operation.
        /// </summary>
        /// <param name="ServiceIntPtr">This parameter must be null.</param>
        /// <param name="ConfigId">Member of the HTTP_SERVICE_CONFIG_ID enumeration type that identifies the configuration set to use.</param>
        /// <param name="pConfigInformation">A pointer to an HTTP_SERVICE_CONFIG_URLACL_SET structure.</param>
        /// <param name="ConfigInformationLength">The length, in bytes, of the pConfigInformation buffer.</param>
        /// <param name="pOverlapped">A pointer to an OVERLAPPED structure if the function is run asynchronous. Otherwise, this parameter must be NULL.</param>
        /// <returns>NO_ERROR if successful.</returns>
        [DllImport("httpapi.dll", SetLastError = true)]
        public static extern UInt32 HttpSetServiceConfiguration(IntPtr ServiceIntPtr, HTTP_SERVICE_CONFIG_ID ConfigId, IntPtr pConfigInformation, Int32 ConfigInformationLength, IntPtr pOverlapped);

        /// <summary>
        /// The function deletes the specified configuration information
        /// </summary>
        /// <param name="ServiceIntPtr">This parameter must be null.</param>
        /// <param name="ConfigId">Member of the HTTP_SERVICE_CONFIG_ID enumeration type that identifies the configuration set to use.</param>
        /// <param name="pConfigInformation">A pointer to an HTTP_SERVICE_CONFIG_URLACL_SET structure.</param>
        /// <param name="ConfigInformationLength">The length, in bytes, of the pConfigInformation buffer.</param>
        /// <param name="pOverlapped">A pointer to an OVERLAPPED structure if the function is run asynchronous. Otherwise, this parameter must be NULL.</param>
        /// <returns>NO_ERROR if successful.</returns>
        [DllImport("httpapi.dll", SetLastError = true)]
        public static extern UInt32 HttpDeleteServiceConfiguration(IntPtr ServiceIntPtr, HTTP_SERVICE_CONFIG_ID ConfigId, IntPtr pConfigInformation, Int32 ConfigInformationLength, IntPtr pOverlapped);

    }
}

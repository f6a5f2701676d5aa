/*
 * Exception type with bare, message-only and message-plus-cause constructors.
 */
using System;

namespace ReportingConfig.ModelsAndContracts.Exceptions
{
    public class NorderiaUserCredintialsException : Exception
    {
        public NorderiaUserCredintialsException() { }
        public NorderiaUserCredintialsException(string msg) : base(msg) { }
        /// <summary>
        /// Keeps the causing exception as InnerException, so its stack trace can still be read.
        /// </summary>
        public NorderiaUserCredintialsException(string msg, Exception innerException) : base(msg, innerException) { }
    }
}

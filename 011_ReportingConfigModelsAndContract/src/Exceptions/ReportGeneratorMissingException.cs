/*
 * Exception type with bare, message-only and message-plus-inner-exception constructors.
 */
using System;

namespace ReportingConfig.ModelsAndContracts.Exceptions
{
    public class ReportGeneratorMissingException : Exception
    {
        public ReportGeneratorMissingException() { }
        public ReportGeneratorMissingException(string msg) : base(msg) { }
        /// <summary>
        /// The inner exception keeps the original failure reachable through InnerException.
        /// </summary>
        public ReportGeneratorMissingException(string msg, Exception innerException): base(msg, innerException) { }
    }
}

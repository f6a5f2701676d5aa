using System;

namespace ReportingConfig.ModelsAndContracts.Exceptions
{
    /// <summary>
    /// When the cause of the exception is unknow but the software stops
    /// </summary>
    public class UnknownException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnknownException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for this exception.</param>
        public UnknownException(string message) : base(message) { }
    }
}

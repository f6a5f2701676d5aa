/*
 * Exception type with a bare constructor and one that forwards a message to Exception.
 */
using System;

namespace ReportingConfig.ModelsAndContracts.Exceptions
{
    public class InvalidParametersException : Exception
    {
        public InvalidParametersException() { }
        public InvalidParametersException(string msg) : base(msg) { }
    }
}

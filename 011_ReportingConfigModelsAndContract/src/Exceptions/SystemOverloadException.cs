/*
 * Exception type, bare or with a message, named in many IDataAccess exception docs.
 */
using System;

namespace ReportingConfig.ModelsAndContracts.Exceptions
{
    public class SystemOverloadException : Exception
    {
        public SystemOverloadException() { }
        public SystemOverloadException(string msg) : base(msg) { }
    }
}

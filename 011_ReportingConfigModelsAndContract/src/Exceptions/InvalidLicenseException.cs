/*
 * Exception type with a parameterless constructor and one that takes a message.
 */
using System;

namespace ReportingConfig.ModelsAndContracts.Exceptions
{
    public class InvalidLicenseException: Exception
    {
        public InvalidLicenseException() { }
        public InvalidLicenseException(string msg) : base(msg) { }
    }
}

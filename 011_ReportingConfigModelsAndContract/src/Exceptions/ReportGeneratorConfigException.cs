/*
 * Exception type with a bare constructor and one that passes a message to Exception.
 */
using System;

namespace ReportingConfig.ModelsAndContracts.Exceptions
{
    public class ReportGeneratorConfigException: Exception
    {
        public ReportGeneratorConfigException() { }
        public ReportGeneratorConfigException(string msg) : base(msg) { }
    }
}

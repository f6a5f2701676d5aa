using System;

namespace ReportingConfig.ModelsAndContracts.Exceptions
{
    /// <summary>
    /// Report name is not populated
    /// </summary>
    public class ReportNameIsEmptyException : Exception 
    {
    }
}

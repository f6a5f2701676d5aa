/*
 * Exception type with a bare constructor and a message constructor that forwards to Exception.
 */
using System;

namespace ReportingConfig.ModelsAndContracts.Exceptions
{
    public class UserHasNoRightsException: Exception
    {
        public UserHasNoRightsException() { }

        public UserHasNoRightsException(string msg) : base(msg) { }
    }
}

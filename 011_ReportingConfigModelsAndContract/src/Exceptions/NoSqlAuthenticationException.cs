using System;

namespace ReportingConfig.ModelsAndContracts.Exceptions
{
    /// <summary>
    /// Indicates that the sql server is configured to work with Windows Authentication option
    /// </summary>
    public class NoSqlAuthenticationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoSqlAuthenticationException"/> class.
        /// </summary>
        public NoSqlAuthenticationException() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="NoSqlAuthenticationException"/> class.
        /// </summary>
        /// <param name="msg">The error message that explains the reason for this exception.</param>
        public NoSqlAuthenticationException(string msg) : base(msg) { }
    }

    /// <summary>
    /// Indicates that the database dos not exist
    /// </summary>
    public class DbDoesNotExistException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DbDoesNotExistException"/> class.
        /// </summary>
        public DbDoesNotExistException() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DbDoesNotExistException"/> class.
        /// </summary>
        /// <param name="msg">The error message that explains the reason for this exception.</param>
        public DbDoesNotExistException(string msg) : base(msg) { }
    }
}

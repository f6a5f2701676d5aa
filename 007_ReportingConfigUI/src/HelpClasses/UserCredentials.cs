/*
 * Holds login data for a server connection. The ServerName setter turns null, an empty string, or
 * this machine's own name (compared ignoring case) into null.
 */
using System;

namespace ReportingConfig.UI.HelpClasses
{
    public class UserCredentials
    {
        private string serverName;
        
        public string ServerName
        {
            get { return serverName; }
            set
            {
                // For example, on host PC01, setting "pc01" stores null.
                if (string.IsNullOrEmpty(value) || value.Equals(Environment.MachineName, StringComparison.InvariantCultureIgnoreCase))
                {
                    serverName = null;
                } else {
                    serverName = value;
                }
            }
        }

        public string AccountDomain { get; set; }
        
        public string Username { get; set; }
        
        public string Password { get; set; }

        public bool SavePassword { get; set; }
    }
}

/*
 * Pairs a display name with an AuthenticationCode; the constructor sets both, and both stay
 * settable afterwards.
 */
using ReportingConfig.UI.Enums;

namespace ReportingConfig.UI.HelpClasses
{
    public class AuthenticationType
    {
        public AuthenticationType(string name, AuthenticationCode code)
        {
            Name = name;
            Code = code;
        }

        public string Name { get; set; }
        public AuthenticationCode Code { get; set; }
}
}

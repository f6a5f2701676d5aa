using System;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Security.Principal;

namespace ReportingConfig.UI.Configuration
{
    /// <summary>
    /// Reads and writes string values under HKLM at BasePath. Write has to be able to create or
    /// open that key for writing.
    /// </summary>
    public class RegistryManager
    {
        private const string BasePath = @"SOFTWARE\valdaNo\Reporting Services";
        private static RegistryKey BaseRegistryKey;
        private static readonly RegistrySecurity RegistrySecurity;

        /// <summary>
        /// The ACL gives SYSTEM and Administrators full control and Everyone read access, inherited
        /// by subkeys. It is applied only when CreateSubKey creates the key; an existing key keeps
        /// its own security.
        /// </summary>
        static RegistryManager()
        {
            RegistrySecurity = new RegistrySecurity();
            //Create refular access right for SYSTEM service
            var rule1 = new RegistryAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null),
                                               RegistryRights.FullControl, InheritanceFlags.ContainerInherit |
                                               InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow);
            //Create read access right for ALL USERS
            var rule2 = new RegistryAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                                               RegistryRights.ReadKey, InheritanceFlags.ContainerInherit |
                                               InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow);
            //Create regular access right for ADMINISTRATORS
            var rule3 = new RegistryAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null),
                                               RegistryRights.FullControl, InheritanceFlags.ContainerInherit |
                                               InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow);

            //Apply the rights created above
            RegistrySecurity.AddAccessRule(rule1);
            RegistrySecurity.AddAccessRule(rule2);
            RegistrySecurity.AddAccessRule(rule3);
        }

        /// <summary>
        /// Speichert einen Wert in der Registry.
        /// </summary>
        /// <param name="key">Name des Wertes</param>
        /// <param name="value">Wert welche gespeichert werden soll</param>
        public static void Write(string key, string value)
        {
            // Opens the key for writing, creating it first if it does not exist.
            BaseRegistryKey = Registry.LocalMachine.CreateSubKey(BasePath,
                                                                 RegistryKeyPermissionCheck.Default, RegistrySecurity);
            //If the key exists then write to it
            if (BaseRegistryKey != null)
            {
                // The value is stored as REG_SZ, so Get can read it back as a string.
                BaseRegistryKey.SetValue(key, value, RegistryValueKind.String);
            }
        }


        public static string Get(string key)
        {
            // Opened read-only. A missing key returns an empty string; a missing or non-string
            // value returns null.
            BaseRegistryKey = Registry.LocalMachine.OpenSubKey(BasePath, RegistryKeyPermissionCheck.Default);

            if (BaseRegistryKey != null) { return BaseRegistryKey.GetValue(key) as string; }
            return string.Empty;
        }
    }
}

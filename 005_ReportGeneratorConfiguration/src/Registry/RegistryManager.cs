/*
 * Stores and reads string settings under one fixed subkey of the 32-bit HKLM registry view,
 * opening the keys afresh on each call.
 */
using Microsoft.Win32;

namespace ReportGenerator.Configuration.Registry
{
    public class RegistryManager
    {
        public static bool Write(string key, string value)
        {
            RegistryKey hkml = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            RegistryKey software = hkml.OpenSubKey("SOFTWARE\\valdaNo\\Reporting Services", true);
            // The subkey is never created here, so a missing subkey makes Write return false.
            if(software == null)
                return false;
            software.SetValue(key, value);
            return true;
        }

        public static string Get(string key, string defaultValue = "")
        {
            RegistryKey hkml = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            RegistryKey software = hkml.OpenSubKey("SOFTWARE\\valdaNo\\Reporting Services");
            // A stored value that is not a string becomes null through the as cast, not
            // defaultValue.
            return software == null ? defaultValue : software.GetValue(key, defaultValue) as string;
        }
    }
}

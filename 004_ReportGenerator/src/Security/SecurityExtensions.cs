using SharedExtensions;

namespace ReportGenerator.Security
{
    public static class SecurityExtensions
    {
        /// <summary>
        /// Decrypts a mail-server value that the configurator stored DES-encrypted (Base64) with the
        /// shared mail-server password key.
        /// </summary>
        public static string DecryptDES(this string value)
        {
            return value.DecryptDES(MailServerPasswordKey.Value);
        }
    }
}

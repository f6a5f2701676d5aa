using SharedExtensions;

namespace ReportingConfig.ModelsAndContracts.Security
{
    /// <summary>
    /// Encrypts the mail-server password for storage and decrypts it again. The key is the one the
    /// ReportGenerator reads the password with.
    /// </summary>
    public static class Cryptography
    {
        public static string EncryptDES(string value)
        {
            return value.EncryptDES(MailServerPasswordKey.Value);
        }

        public static string DecryptDES(string value)
        {
            return value.DecryptDES(MailServerPasswordKey.Value);
        }
    }
}

namespace SharedExtensions
{
  using System.Text;

  /// <summary>
  /// The DES key with which the configurator stores the mail-server password (ReportingConfig's
  /// Cryptography) and the ReportGenerator reads it back (ReportGenerator.Security.DecryptDES).
  /// </summary>
  public static class MailServerPasswordKey
  {
    public static byte[] Value => Encoding.ASCII.GetBytes("RpCfgMs1");
  }
}

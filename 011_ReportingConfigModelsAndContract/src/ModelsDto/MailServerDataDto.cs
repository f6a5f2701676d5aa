namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    /// <summary>
    /// The mail-server settings. Password is plain text here; it is stored encrypted.
    /// </summary>
    public class MailServerDataDto
    {
        public bool IsAutoServer { get; set; }

        public string Server { get; set; }

        public int Port { get; set; }

        public string SenderAddress { get; set; }

        public bool UseSSL { get; set; }

        public bool HasSmtpAuth { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}

using System.Collections.Generic;
using ReportGenerator.ModelsAndContracts.Dtos;
using ReportGenerator.Reporting.Requests;
using ReportGenerator.Reporting.Responses;
using SharedExtensions;
using Xunit;

namespace ReportGenerator.Tests
{
    public class MailIniResponseTests
    {
        [Fact]
        public void EngineReply_IsReadIntoMailSslAndLogging()
        {
            const string reply = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Daten>"
                + "<Mail><Server>smtp.local</Server><Username>reports</Username><Password>secret</Password><FromAdress>reports@local</FromAdress></Mail>"
                + "<SSL><UseSSL>1</UseSSL><Port>587</Port></SSL><Logging><File>mail.log</File></Logging></Daten>";

            var response = (GetMailIniDataResponse)new GetMailIniDataRequest("mail.ini").Deserialize(reply, typeof(GetMailIniDataResponse));

            Assert.Equal("smtp.local", response.Mail.Server);
            Assert.Equal("reports", response.Mail.Username);
            Assert.Equal("secret", response.Mail.Password);
            Assert.Equal("reports@local", response.Mail.FromAdress);
            Assert.Equal(1, response.SSL.UseSSL);
            Assert.Equal(587, response.SSL.Port);
            Assert.Equal("mail.log", response.Logging.File);
            Assert.Null(new GetMailIniDataRequest("mail.ini").Deserialize("<Other/>", typeof(GetMailIniDataResponse)));
        }

        [Fact]
        public void StoredKeyValues_AreMapped_WithThePasswordDecrypted()
        {
            var stored = new List<MailServerKeyValueDto>
            {
                new MailServerKeyValueDto { Category = "Mail", MailServerKey = "Server", MailServerValue = "smtp.local" },
                new MailServerKeyValueDto { Category = "Mail", MailServerKey = "Password", MailServerValue = "secret".EncryptDES(MailServerPasswordKey.Value) },
                new MailServerKeyValueDto { Category = "SSL", MailServerKey = "UseSSL", MailServerValue = "True" },
                new MailServerKeyValueDto { Category = "SSL", MailServerKey = "Port", MailServerValue = "465" },
            };

            var mail = new Mail(stored);
            var ssl = new SSL(stored);

            Assert.Equal("smtp.local", mail.Server);
            Assert.Equal("secret", mail.Password);
            Assert.Equal(1, ssl.UseSSL);
            Assert.Equal(465, ssl.Port);
        }
    }
}

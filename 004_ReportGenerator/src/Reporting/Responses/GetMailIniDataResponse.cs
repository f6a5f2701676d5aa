/*
 * Holds mail server, SSL and logging settings under a Daten XML root, each section filled from a
 * list of key/value DTOs. Each section class walks the whole list and copies only the keys it
 * knows, compared case-sensitively, so one shared list can feed all three sections. Unknown keys
 * are ignored, and a repeated key leaves its last value. Parameterless constructors let
 * XmlSerializer create the sections.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Gurock.SmartInspect;
using ReportGenerator.ModelsAndContracts.Dtos;
using ReportGenerator.Security;

namespace ReportGenerator.Reporting.Responses
{
    [XmlRoot("Daten")]
    public class GetMailIniDataResponse
    {
        public Mail Mail { get; set; }
        public SSL SSL { get; set; }
        public Logging Logging { get; set; }
    }

    public class Mail
    {
        public string Server { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string FromAdress { get; set; }

        public Mail()
        {
        }

        public Mail(List<MailServerKeyValueDto> keysValues)
        {
            MapMailServerKeysValues(keysValues);
        }

        /// <summary>
        /// A null list makes the foreach throw, and an entry with a null key throws on Equals.
        /// </summary>
        public void MapMailServerKeysValues(List<MailServerKeyValueDto> keysValues)
        {
            foreach (MailServerKeyValueDto keysValue in keysValues)
            {
                if (keysValue.MailServerKey.Equals("Server"))
                {
                    Server = keysValue.MailServerValue;
                    SiAuto.Main.LogString(Level.Verbose, "Server", Server);
                }
                if (keysValue.MailServerKey.Equals("Username"))
                {
                    Username = keysValue.MailServerValue;
                    SiAuto.Main.LogString(Level.Verbose, "Username", Username);
                }
                if (keysValue.MailServerKey.Equals("Password"))
                {
                    // The stored password is DES-encrypted and decrypted here; the log shows only
                    // a mask, so the plain text is never logged.
                    Password = keysValue.MailServerValue.DecryptDES();
                    SiAuto.Main.LogString(Level.Verbose, "Password", "********");
                }
                if (keysValue.MailServerKey.Equals("FromAdress"))
                {
                    FromAdress = keysValue.MailServerValue;
                    SiAuto.Main.LogString(Level.Verbose, "FromAdress", FromAdress);
                }
            }
        }

    }



    public class SSL
    {
        public int UseSSL { get; set; }
        public int Port { get; set; }

        public SSL()
        {
        }

        public SSL(List<MailServerKeyValueDto> keysValues)
        {
            MapMailServerKeysValues(keysValues);
        }

        public void MapMailServerKeysValues(List<MailServerKeyValueDto> keysValues)
        {
            foreach (MailServerKeyValueDto keysValue in keysValues)
            {
                if (keysValue.MailServerKey.Equals("UseSSL"))
                {
                    // bool.Parse accepts only true or false in any letter case and throws
                    // FormatException otherwise; the flag is stored as 1 or 0.
                    UseSSL = bool.Parse(keysValue.MailServerValue) ? 1 : 0;
                    SiAuto.Main.LogInt("UseSSL", UseSSL);
                }
                if (keysValue.MailServerKey.Equals("Port"))
                {
                    // int.Parse throws on non-numeric or out-of-range text, which stops the loop
                    // before the remaining keys are read.
                    Port = int.Parse(keysValue.MailServerValue);
                    SiAuto.Main.LogInt("Port", Port);
                }
            }
        }
    }

    public class Logging
    {
        public string File { get; set; }

        public Logging()
        {
        }

        public Logging(List<MailServerKeyValueDto> keysValues)
        {
            MapMailServerKeysValues(keysValues);
        }

        public void MapMailServerKeysValues(List<MailServerKeyValueDto> keysValues)
        {
            foreach (MailServerKeyValueDto keysValue in keysValues)
            {
                if (keysValue.MailServerKey.Equals("File"))
                {
                    File = keysValue.MailServerValue;
                    SiAuto.Main.LogString(Level.Verbose, "File", File);
                }
            }
        }
    }
}

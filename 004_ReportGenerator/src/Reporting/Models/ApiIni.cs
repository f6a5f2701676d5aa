/*
 * Request models with no logic of their own. UebernehmeIniDaten pairs an ini file name with Mail,
 * SSL and Logging settings, GibIniDaten names a file only, and the two template requests carry no
 * data.
 */
using ReportGenerator.Reporting.Responses;

namespace ReportGenerator.Reporting.Models
{
    public class UebernehmeIniDaten
    {
        public UebernehmeIniDaten()
        {
            // Only the Daten container is created here, so its Mail, SSL and Logging stay null
            // until assigned.
            Daten = new Daten();
        }

        public string IniFile { get; set; }
        public Daten Daten { get; set; }

    }

    public class Daten
    {
        public Mail Mail { get; set; }
        public SSL SSL { get; set; }
        public Logging Logging { get; set; }
    }

    public class GibIniDaten
    {
        public GibIniDaten()
        {
        }

        public string IniFile { get; set; }
    }

    public class GibAlleHTMLTemplate
    {
        public GibAlleHTMLTemplate()
        {
        }
    }
    public class GibAlleReportTemplate
    {
        public GibAlleReportTemplate()
        {
        }
    }

}

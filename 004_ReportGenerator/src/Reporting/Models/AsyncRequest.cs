/*
 * Models for a basis-calculation report request. GibBasisBerechnung names the report, task, time
 * range and type, and carries Zeilen rows and EMailDateien attachments. Header holds service
 * identity, and Parameter/PDF hold PDF output settings. Constructors fill defaults so nested lists
 * and objects start non-null, and PDF reads three defaults through Configurator at construction,
 * so configuration must be reachable by then. Two setters normalise input: Datei strips file-name
 * characters and PDF.Template appends a .list suffix.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ReportGenerator.Configuration;


namespace ReportGenerator.Reporting.Models
{
    public class Datei
    {
        string dateiName = null;
        public string DateiName 
        {
            get { return dateiName; }
            set
            {
                // Removes every character Windows forbids in file names, e.g. "Mai/2024:v1.pdf"
                // becomes "Mai2024v1.pdf". Regex.Replace throws on a null value, so DateiName
                // cannot be set to null.
                dateiName = Regex.Replace(value, @"[\\/:*?""<>|]", "");
            }
        }
        public string Daten { get; set; }
    }
    public class EMailDateien
    {
        public EMailDateien()
        {
            Liste = new List<Datei>();
        }
        public List<Datei> Liste   { get; set; }
    }


    public class GibBasisBerechnung
    {
        /// <summary>
        /// Both collections are created up front, so callers can add rows and files without null
        /// checks.
        /// </summary>
        public GibBasisBerechnung()
        {
            Zeilen = new Zeilen();
            EmailDateien = new EMailDateien();
        }

        public string Reportname { get; set; }
        public bool NoCharts { get; set; }
        public string Taskname { get; set; }
        public string ZeitraumVon { get; set; }
        public string ZeitraumBis { get; set; }
        public string Reporttyp { get; set; }
        public Zeilen Zeilen { get; set; }
        public EMailDateien EmailDateien { get; set; }
    }
    public class Header
    {
        /// <summary>
        /// ExternalId, Mandant and SessionId get no default and stay null unless set.
        /// </summary>
        public Header()
        {
            Service = "FinCalcServices";
            ServiceVersion = "0320";
            Method = "GibBasisBerechnung";
            CallingApplication = "VELVODEX-REPORTING";
        }

        public string Service { get; set; }
        public string ServiceVersion { get; set; }
        public string ExternalId { get; set; }
        public string Mandant { get; set; }
        public string Method  { get; set; }
        public string SessionId { get; set; }
        public string CallingApplication { get; set; }
    }

    public class Parameter
    {
        public Parameter()
        {
            Pdf = new PDF();
        }
        public PDF Pdf { get; set; }

    }

    public class PDF
    {
        string _reply2EMail = null;
        string template = null;
        public PDF()
        {
            // Flags are strings rather than bools: "J"/"N" for yes/no, except NoLog, which uses
            // "false".
            UseConsole = "J";
            NoLog = "false";
            MandantId = "SWYXREPORTING";
            // Reply2EMail, ReplyRequestResponse and ReplyEMailSubject come from Configurator.Get,
            // with an empty string passed as the second argument.
            Reply2EMail = Configurator.Get("Reply2EMail", "");
            ReplyRequestResponse = Configurator.Get("ReplyRequestResponse", "");
            Culture = "de-DE";
            ReplyPdf = "N";
            ReplyProtectedPDF =   string.Empty;
            ReplyAsBase64 = "J";
            ReplyEMailSubject = Configurator.Get("EmailSubjectPrefix", "");
        }
        public string ReplyPdf { get; set; }
        public string ReplyPDF2File { get; set; }
        public string ReplyPDFName { get; set; }
        public string ReplyAsBase64 { get; set; }
        public string NoLog { get; set; }
        public string UseConsole { get; set; }
        public string SetId { get; set; }
        public string GlobalSetId { get; set; }
        public string MandantId { get; set; }
        public string Reply2EMail { get { return _reply2EMail; } set { _reply2EMail = value; } }
        public string ReplyEMailSubject { get; set; }
        public string Template { get {
            return template;
        }
            set {
                template = value;
                // Adds ".list" unless the value is null, empty or already contains ".list"
                // anywhere. For example, "Monat" becomes "Monat.list", while "Monat.list.bak" is
                // kept unchanged.
                if (!string.IsNullOrEmpty(value) && !value.Contains(".list"))
                {
                    template = value + ".list";
                }
            } }
        public string HTMLTemplate { get; set; }
        public string ReplyChart { get; set; }
        public string Culture { get; set; }
        public string ReplyProtectedPDF { get; set; }
        public string ReplyTemplate2File { get; set; }
        public string ReplyResponse2File { get; set; }
        public string ReplyResponseFromFile { get; set; }
        public string MainFilesOnly { get; set; }
        public string ReplyRequestResponse { get; set; }
    }

    public class Zeilen
    {
        /// <summary>
        /// The row list starts empty rather than null.
        /// </summary>
        public Zeilen()
        {
            Liste = new List<Zeile>();
        }
        public List<Zeile> Liste { get; set; }
    }


}

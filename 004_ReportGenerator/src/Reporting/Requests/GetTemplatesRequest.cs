/*
 * Builds a GibDateiliste request whose parameters point the console at a given file through
 * ReplyResponseFromFile. Unlike the other requests, it serializes under the upper-case root
 * element REQUEST.
 */
using System.Xml;
using System.Xml.Serialization;
using ReportGenerator.Reporting.Models;

namespace ReportGenerator.Reporting.Requests
{
    [XmlRoot("REQUEST")]
    public class GetTemplatesRequest : Request
    {
        public GetTemplatesRequest()
        {
            
        }

        public GetTemplatesRequest(string fileName)
        {
            Header = new Header { Method = "GibDateiliste" };
            Parameter = new Parameter { Pdf = { ReplyResponseFromFile = fileName } };
            this.GibDateiliste = new GibDateiliste();
        }

        [XmlElement("GibDateiliste")]
        public GibDateiliste GibDateiliste { get; set; }
    }

    /// <summary>
    /// Has no members, so it serializes as an empty GibDateiliste element.
    /// </summary>
    public class GibDateiliste
    {
        public GibDateiliste()
        {
            
        }
    }
}

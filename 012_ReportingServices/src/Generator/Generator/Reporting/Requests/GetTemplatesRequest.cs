/*
 * Builds a request that asks the backend for a file list and points the reply at the given file
 * name.
 */
namespace ReportingServices.Generator.Generator.Reporting.Requests
{
    using System.Xml.Serialization;
    using Models;
    using System;

    [Serializable]
    [XmlRoot(ElementName = "REQUEST")]
    public class GetTemplatesRequest : Request
    {
        public GetTemplatesRequest() : base()
        {
        }

        /// <summary>
        /// Unlike GetMailIniDataRequest, this sets the file through ReplyResponseFromFile and sends
        /// nothing here.
        /// </summary>
        public GetTemplatesRequest(string fileName)
        {
            Header = new Header
            {
                Method = "GibDateiliste"
            };

            Parameter = new Parameter();
            Parameter.Pdf.ReplyResponseFromFile = fileName;
            // The empty payload is still needed so that its element appears in the serialized XML.
            GibDateiliste = new GibDateiliste();
        }

        [XmlElement("GibDateiliste")]
        public GibDateiliste GibDateiliste { get; set; }
    }
}

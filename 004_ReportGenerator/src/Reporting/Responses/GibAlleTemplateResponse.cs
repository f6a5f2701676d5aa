/*
 * Maps a TEMPLATES XML root whose repeated TEMPLATE elements become the Templates string list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ReportGenerator.Reporting.Responses
{
    [XmlRoot("TEMPLATES")]
    public class GibAlleTemplateResponse
    {
        [XmlElement("TEMPLATE")]
        public List<string> Templates { get; set; }
    }
}

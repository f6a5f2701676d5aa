/*
 * Empty serializable element that GetTemplatesRequest emits as its GibDateiliste body.
 */
namespace ReportingServices.Generator.Generator.Reporting.Requests
{
    using System;

    [Serializable]
    public class GibDateiliste
    {
        public GibDateiliste()
        {
        }
    }
}

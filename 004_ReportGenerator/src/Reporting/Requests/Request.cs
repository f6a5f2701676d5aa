/*
 * Builds report requests, serializes and sends them, and gathers the report data behind them. A
 * Request is mapped by XmlSerializer through its three public properties. ToXmlDocument turns it
 * into an XDocument, and once that is stored in XmlDocument it feeds ToXmlString, ToCsvString and
 * ToJsonString; ToXmlString in turn feeds Send and GetResponse. Both GetData overloads set
 * reportTypeCode, which ToCsvString reads later, and fetch rows through the static DataService and
 * FunctionService shared by all instances, between pre- and post-processing calls. BuildFileName,
 * SaveFile and ReadFile place and store output under the application startup folder using the
 * request's Encoding.
 */
namespace ReportGenerator.Reporting.Requests
{
    #region Using Directives
    using FinCalcService;
    using global::ReportGenerator.Configuration;
    using global::ReportGenerator.ModelsAndContracts.Dtos;
    using DataAccess.Linq2Sql;
    using global::ReportGenerator.Reporting.CustomReports;
    using global::ReportGenerator.Reporting.Models;
    using Gurock.SmartInspect;
    using ReportingConfig.Calendar;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using System.Xml.XPath;
    using DataAccess.EntityFramework;
    using AutoMapper;
    #endregion Using directives

    /// <summary>
    /// Only Header, GibBasisBerechnung and Parameter reach the XML; every other public member is
    /// marked XmlIgnore so the serializer skips it.
    /// </summary>
    [XmlRoot("Request")]
    public class Request
    {
        #region Fields
        /// <summary>
        /// Static, so every Request instance shares this one data service.
        /// </summary>
        [XmlIgnore]
        public static readonly DataService DataService = new DataService();

        [XmlIgnore]
        public static readonly FunctionService FunctionService = new FunctionService();

        /// <summary>
        /// Readonly and set only by the flag constructor, so after the parameterless constructor it
        /// is null; ToCsvString reads its list separator and needs an instance built with the flag
        /// constructor.
        /// </summary>
        [XmlIgnore]
        public readonly CultureInfo Culture;

        /// <summary>
        /// Written by both GetData overloads; ToCsvString reads it to decide whether the first
        /// child of each Zeile is written.
        /// </summary>
        [XmlIgnore]
        public ReportTypeCode reportTypeCode;

        /// <summary>
        /// Null after the parameterless constructor; the methods that read it fall back to UTF-8.
        /// </summary>
        [XmlIgnore]
        public Encoding Encoding;

        [XmlIgnore]
        public ReportConfigDto Report { get; set; }

        [XmlIgnore]
        public TaskDto Task { get; set; }

        /// <summary>
        /// Must be assigned, for example from ToXmlDocument, before ToXmlString, ToCsvString or
        /// ToJsonString is called, because all three read it directly.
        /// </summary>
        [XmlIgnore]
        public XDocument XmlDocument { get; set; }

        [XmlIgnore]
        public DateTime seedDate = DateTime.Now;

        [XmlIgnore]
        public string UserName = string.Empty;

        [XmlIgnore]
        public string UrlParameters = string.Empty;

        [XmlIgnore]
        public int Timeout = 60;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// XmlSerializer needs this constructor and uses it when deserializing, so the three
        /// properties start null here and are filled from the XML. Each construction registers the
        /// AutoMapper maps between ColumnDto and Zeile in both directions.
        /// </summary>
        public Request()
        {
            Mapper.CreateMap<ColumnDto, Zeile>();
            Mapper.CreateMap<Zeile, ColumnDto>();
        }

        /// <summary>
        /// The flag value is never read; this overload exists to build a complete, empty request. A
        /// missing or empty "Encoding" setting means UTF-8, and an unknown encoding name makes
        /// Encoding.GetEncoding throw.
        /// </summary>
        public Request(bool flag)
            : this()
        {
            Header = new Header();
            GibBasisBerechnung = new GibBasisBerechnung();
            Parameter = new Parameter();
            var encoding = Configurator.Get("Encoding", "");
            Encoding = Encoding.GetEncoding(String.IsNullOrEmpty(encoding) ? "UTF-8" : encoding);
            Culture = CultureInfo.GetCultureInfo("de-DE");
        }
        #endregion Constructors

        #region Public properties
        public Header Header { get; set; }

        public GibBasisBerechnung GibBasisBerechnung { get; set; }

        public Parameter Parameter { get; set; }
        #endregion Public properties

        #region Methods
        /// <summary>
        /// Hands the serialized XmlDocument to ISVRservice.GetPVRResponse and returns its answer
        /// unchanged; unlike Send, no exception is caught here.
        /// </summary>
        public string GetResponse()
        {
            var xmlStr = ToXmlString();
            var isvrService = new ISVRservice();
            var response = isvrService.GetPVRResponse(xmlStr);
            return response;
        }

        /// <summary>
        /// The "CallConsole" setting picks the path, and only the exact, case-sensitive value "N"
        /// sends directly; any other value, including the default "J", goes through a request file
        /// and the console. Any exception is logged and its message is returned in place of a
        /// response, so callers get a string either way.
        /// </summary>
        public string Send()
        {
            var xmlStr = ToXmlString();
            var callConsole = Configurator.Get("CallConsole", "J");
            try
            {
                if (callConsole.Equals("N"))
                {
                    // Needs Parameter.Pdf to be set, because its SetId and MandantId go along with
                    // the XML.
                    return ReportGenerator.SendRequest(
                            xmlStr,
                            Parameter.Pdf.SetId,
                            Parameter.Pdf.MandantId,
                            Encoding);

                }
                else
                {
                    // A fresh GUID per call gives each send its own request file. SaveFile does
                    // not create the DataExchange folder, so if it is missing the write throws and
                    // the catch below returns that message.
                    var requestFile = string.Concat(Guid.NewGuid(), "_request.xml");
                    var path = Path.Combine(Application.StartupPath, "ReportEngine", "DataExchange");
                    var requestFilePath = SaveFile(xmlStr, Path.Combine(path, requestFile), true);
                    SiAuto.Main.LogString(Level.Message, "ReportGenerator::Request:Send:RequestFilePath", requestFilePath);
                    SiAuto.Main.LogString(Level.Message, "ReportGenerator::Request:Send:Request", xmlStr);
                        
                    // The console receives only the file path, not the XML text.
                    return ReportGenerator.CallConsole(requestFilePath);
                }
            }
            catch (Exception ex)
            {
                SiAuto.Main.LogException("ReportGenerator::Request:Send", ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// Adds the CSV as a new attachment and returns its Base64 text. For example, "a;b" in
        /// UTF-8 is the bytes 61 3B 62, which encode to "YTti".
        /// </summary>
        public string Update(string csvData, string csvAttachmentName)
        {
            // The CSV is encoded with the request's Encoding before Base64. Encoding is set only
            // by the constructor that takes a flag; after the parameterless one UTF-8 is used.
            var data64 = Convert.ToBase64String((Encoding ?? Encoding.UTF8).GetBytes(csvData));
            // The extension is appended, so "Sales" becomes "Sales.csv"; nothing checks for an
            // existing name, so two calls add two entries.
            var fileName = string.Concat(csvAttachmentName, ".csv");
            var newAttachment = new Datei
            {
                DateiName = fileName,
                Daten = data64
            };
            // GibBasisBerechnung and its EmailDateien.Liste must already exist, as the flag
            // constructor or deserialization would provide.
            GibBasisBerechnung.EmailDateien.Liste.Add(newAttachment);
            return data64;
        }

        /// <summary>
        /// Parses XML into a new Request and ignores this instance's state; on any deserialization
        /// error it logs and returns null. The result comes from the parameterless constructor, so
        /// its Encoding and Culture stay null.
        /// </summary>
        public Request ToRequest(string xmlString)
        {
            // Only this exact prefix, U+FEFF followed by the utf-8 declaration and compared
            // ordinally, is stripped; any other form is left for the serializer. ToXmlString with
            // a UTF-8 encoding produces this prefix.
            if (xmlString.StartsWith("\uFEFF<?xml version=\"1.0\" encoding=\"utf-8\"?>", StringComparison.Ordinal))
            {
                xmlString = xmlString.Substring("\uFEFF<?xml version=\"1.0\" encoding=\"utf-8\"?>".Length);
            }

            object response;
            using (TextReader reader = new StringReader(xmlString))
            {
                var serializer = new XmlSerializer(typeof(Request));
                try
                {
                    response = serializer.Deserialize(reader);
                }
                catch (Exception ex)
                {
                    SiAuto.Main.LogException("ReportGenerator::Request:ToRequest", ex);                    
                    return null;
                }
            }

            return response as Request;
        }

        /// <summary>
        /// XmlDocument is written through an XmlWriter into memory in the request's encoding, and
        /// the bytes are decoded with that same encoding. With UTF-8 the writer emits the preamble,
        /// and GetString keeps it as a leading U+FEFF, which ToRequest and ToXmlDocument remove
        /// again.
        /// </summary>
        public string ToXmlString()
        {
            string xml;
            using (var stringWriter = new MemoryStream())
            {
                var setting = new XmlWriterSettings { Encoding = Encoding ?? Encoding.GetEncoding("UTF-8") };
                using (var writer = XmlWriter.Create(stringWriter, setting))
                {
                    XmlDocument.WriteTo(writer);
                    writer.Flush();
                }

                xml = setting.Encoding.GetString(stringWriter.ToArray());
            }

            return xml;
        }

        /// <summary>
        /// Writes one line for every Zeile element anywhere in XmlDocument. Each child value is
        /// followed by the separator, including the last one, and each line ends with
        /// Environment.NewLine.
        /// </summary>
        public string ToCsvString()
        {
            var zeilen = XmlDocument.XPathSelectElements("//Zeile").ToList();
            // With the de-DE culture from the flag constructor this is ";".
            var separator = Culture.TextInfo.ListSeparator;
            var lines = string.Empty;

            foreach (var zeile in zeilen)
            {
                var columns = zeile.Elements().ToList();

                // The first child is written only for DATABASE_QUERY. For example, a Zeile with
                // children x, 1 and 2 under a queue report gives "1;2;".
                for (int i = reportTypeCode == ReportTypeCode.DATABASE_QUERY ? 0 : 1; i < columns.Count; i++)
                {
                    var column = columns[i];
                    lines = lines + column.Value + separator;
                }

                lines += Environment.NewLine;
            }

            return lines;
        }

        /// <summary>
        /// Concatenates each Zeile's child values with no separator, so children x, 1 and 2 give
        /// "x12", one line per Zeile. The first child is always included, whatever reportTypeCode
        /// is.
        /// </summary>
        public string ToJsonString()
        {
            var zeilen = XmlDocument.XPathSelectElements("//Zeile").ToList();
            var lines = string.Empty;

            foreach (var zeile in zeilen)
            {
                var columns = zeile.Elements().ToList();

                for (int i = 0; i < columns.Count; i++)
                {
                    var column = columns[i];
                    lines += column.Value;
                }

                lines += Environment.NewLine;
            }

            return lines;
        }

        /// <summary>
        /// Serializes this request, removes the elements of unselected columns, then reorders the
        /// selected column elements in every Zeile by Position. It does so by renaming them to
        /// position-based temporary names, sorting by name, and restoring the codes.
        /// </summary>
        public XDocument ToXmlDocument(List<ReportColumnDto> columns)
        {
            // Remove non-visible columns
            var columnsToRemove = columns.Where(c => c.Selected == false).ToList();
            // Visible columns, renamed by position for sorting
            var columnsToSort = columns.Where(c => c.Selected == true).ToList();

            // GetType() lets a derived request serialize with its own members.
            var xmlSerializer = new XmlSerializer(GetType());
            string xml;
            XDocument file;
            using (var stringWriter = new MemoryStream())
            {
                var setting = new XmlWriterSettings { Encoding = Encoding ?? Encoding.GetEncoding("UTF-8") };
                using (var writer = XmlWriter.Create(stringWriter, setting))
                {
                    xmlSerializer.Serialize(writer, this);
                }

                xml = setting.Encoding.GetString(stringWriter.ToArray());
            }

            // Removes every U+FEFF, the preamble one included, so the text passed to
            // XDocument.Parse starts with the declaration.
            xml = xml.Replace('\uFEFF'.ToString(), string.Empty);
            file = XDocument.Parse(xml);

            foreach (var column in columnsToRemove)
            {
                // The XPath matches elements with this name at any depth, not only inside Zeile,
                // and ColumnCode must be a valid XPath name or the call throws.
                file.XPathSelectElements("//" + column.ColumnCode).Remove();
            }

            // Renames each selected column's element to "T_Col" plus its Position padded to two
            // digits: 3 becomes T_Col03 and 12 stays T_Col12. The padding keeps name order equal
            // to numeric order for positions 0 to 99.
            for (int i = columnsToSort.Count - 1; i >= 0; i--)
            {
                var zeilen = file.XPathSelectElements("//Zeile").ToList();

                for (int j = zeilen.Count - 1; j >= 0; j--)
                {
                    var pos = columnsToSort[i].Position;
                    // Every Zeile must contain each selected column, since a missing child gives
                    // null here and setting Name throws. Positions must be distinct, or two
                    // elements share one temporary name and the restore pass cannot tell them
                    // apart.
                    zeilen[j].XPathSelectElement(columnsToSort[i].ColumnCode).Name = "T_Col" + (pos > 9 ? pos.ToString() : "0" + pos);
                }
            }

            // The sort reorders child elements of every element in the document, not only in
            // Zeile. Zeile children that are not among the selected columns sort by their own
            // names alongside the T_Col names.
            file = Sort(file);

            // Renames each temporary element back to its ColumnCode. For example, A at position 2
            // and B at position 1 become T_Col02 and T_Col01, sort as B then A, and end as
            // <B/><A/>.
            for (int i = columnsToSort.Count - 1; i >= 0; i--)
            {
                var zeilen = file.XPathSelectElements("//Zeile").ToList();

                for (int j = zeilen.Count - 1; j >= 0; j--)
                {
                    var pos = columnsToSort[i].Position;
                    var cjName = "T_Col" + (pos > 9 ? pos.ToString() : "0" + pos);
                    zeilen[j].XPathSelectElement(cjName).Name = columnsToSort[i].ColumnCode;
                }
            }

            return file;
        }

        /// <summary>
        /// Same serialization as the overload taking columns, but without removing or reordering
        /// anything.
        /// </summary>
        public XDocument ToXmlDocument()
        {
            var xmlSerializer = new XmlSerializer(GetType());
            string xml;
            using (var stringWriter = new MemoryStream())
            {
                var setting = new XmlWriterSettings { Encoding = Encoding ?? Encoding.GetEncoding("UTF-8") };
                using (var writer = XmlWriter.Create(stringWriter, setting))
                {
                    xmlSerializer.Serialize(writer, this);
                }

                xml = setting.Encoding.GetString(stringWriter.ToArray());
            }

            xml = xml.Replace('\uFEFF'.ToString(), string.Empty);
            return XDocument.Parse(xml);
        }

        /// <summary>
        /// Returns a new document and leaves the input untouched. Top-level comments and processing
        /// instructions are kept but placed before the root element.
        /// </summary>
        private XDocument Sort(XDocument file)
        {
            return new XDocument(
                file.Declaration,
                file.Nodes().Where(child => child.NodeType != XmlNodeType.Element),
                Sort(file.Root)
                );
        }

        /// <summary>
        /// Recursively copies the element with its attributes. Text and other non-element nodes
        /// come first, then child elements ordered by Name.ToString(). That string includes any
        /// namespace in braces, so namespaced names sort by namespace first, and orderby is stable,
        /// so equal names keep their order.
        /// </summary>
        private XElement Sort(XElement element)
        {
            return new XElement(
                element.Name,
                element.Attributes(),
                element.Nodes().Where(child => child.NodeType != XmlNodeType.Element),
                from child in element.Elements()
                orderby child.Name.ToString()
                select Sort(child));
        }

        /// <summary>
        /// Resolves the type code, runs PreProcessing, fetches rows with the report-specific call,
        /// relabels header rows and runs PostProcessing. A type with no case below leaves an empty
        /// list, though both processing calls still run. An exception from a fetch propagates and
        /// skips PostProcessing.
        /// </summary>
        public List<ColumnDto> GetData(int reportId, int reportTypeId, int taskId, string firstDay, string lastDay, string range, ColumnDto headers, string urlParameters, int timeout)
        {
            reportTypeCode = DataService.GetReportTypeCode(reportTypeId);

            var data = new List<ColumnDto>();
            SiAuto.Main.LogSource(
                Level.Message,
                string.Format("ReportGenerator::Request:GetData:PreProcessing({0}, '{1}', '{2}', {3})", taskId, firstDay, lastDay, timeout),
                string.Format("ReportConfig.dbo.PreProcessing {0}, {1}, {2}", taskId, firstDay, lastDay),
                SourceId.Sql);
            // Gets the same arguments that PostProcessing receives at the end, so the two calls
            // bracket the fetch.
            FunctionService.PreProcessing(taskId, firstDay, lastDay, range, urlParameters, timeout);
            // Each case passes reportId, the date bounds, range and timeout to its own
            // FunctionService method; only the called method differs.
            switch (reportTypeCode)
            {
                case ReportTypeCode.QUEUE_REPORT:                    
                    SiAuto.Main.LogSource(
                        Level.Message,
                        string.Format("ReportGenerator::Request:GetData:CreateQueueReport({0}, '{1}', '{2}', '{3}', {4})", taskId, firstDay, lastDay, range, timeout),
                        string.Format("ReportConfig.dbo.CreateQueueReport({0}, {1}, {2}, '{3}')", taskId, firstDay, lastDay, range),
                        SourceId.Sql);
                    data = FunctionService.CreateQueueReport(reportId, firstDay, lastDay, range, timeout);
                    break;
                case ReportTypeCode.QUEUE_AGENT_REPORT:                    
                    SiAuto.Main.LogSource(
                        Level.Message,
                        string.Format("ReportGenerator::Request:GetData:CreateQueueAgentReport({0}, '{1}', '{2}', '{3}', {4})", taskId, firstDay, lastDay, range, timeout),
                        string.Format("ReportConfig.dbo.CreateQueueReport({0}, {1}, {2}, '{3}')", taskId, firstDay, lastDay, range),
                        SourceId.Sql);
                    data = FunctionService.CreateQueueAgentReport(reportId, firstDay, lastDay, range, timeout);
                    break;
                case ReportTypeCode.QUEUE_AGENT_STATE_REPORT:                    
                    SiAuto.Main.LogSource(
                        Level.Message,
                        string.Format("ReportGenerator::Request:GetData:CreateQueueAgentStateReport({0}, '{1}', '{2}', '{3}', {4})", taskId, firstDay, lastDay, range, timeout),
                        string.Format("ReportConfig.dbo.CreateQueueReport({0}, {1}, {2}, '{3}')", taskId, firstDay, lastDay, range),
                        SourceId.Sql);
                    data = FunctionService.CreateQueueAgentStateReport(reportId, firstDay, lastDay, range, timeout);
                    break;
                case ReportTypeCode.VELVODEX_HOTLINE_REPORT:                   
                    SiAuto.Main.LogSource(
                        Level.Message,
                        string.Format("ReportGenerator::Request:GetData:CreateVelvodexHotlineReport({0}, '{1}', '{2}', '{3}', {4})", taskId, firstDay, lastDay, range, timeout),
                        string.Format("ReportConfig.dbo.CreateQueueReport({0}, {1}, {2}, '{3}')", taskId, firstDay, lastDay, range),
                        SourceId.Sql);
                    data = FunctionService.CreateVelvodexHotlineReport(reportId, firstDay, lastDay, range, timeout);
                    break;
                case ReportTypeCode.VELVODEX_AGENT_INBOUND_REPORT:                   
                    SiAuto.Main.LogSource(
                        Level.Message,
                        string.Format("ReportGenerator::Request:GetData:CreateVelvodexAgentInboundReport({0}, '{1}', '{2}', '{3}', {4})", taskId, firstDay, lastDay, range, timeout),
                        string.Format("ReportConfig.dbo.CreateQueueReport({0}, {1}, {2}, '{3}')", taskId, firstDay, lastDay, range),
                        SourceId.Sql);
                    data = FunctionService.CreateVelvodexAgentInboundReport(reportId, firstDay, lastDay, range, timeout);
                    break;
                case ReportTypeCode.VELVODEX_AGENT_OUTBOUND_REPORT:                   
                    SiAuto.Main.LogSource(
                        Level.Message,
                        string.Format("ReportGenerator::Request:GetData:CreateVelvodexAgentOutboundReport({0}, '{1}', '{2}', '{3}', {4})", taskId, firstDay, lastDay, range, timeout),
                        string.Format("ReportConfig.dbo.CreateQueueReport({0}, {1}, {2}, '{3}')", taskId, firstDay, lastDay, range),
                        SourceId.Sql);
                    data = FunctionService.CreateVelvodexAgentOutboundReport(reportId, firstDay, lastDay, range, timeout);
                    break;
                case ReportTypeCode.VELVODEX_AGENT_INOUTBOUND_REPORT:                    
                    SiAuto.Main.LogSource(
                        Level.Message,
                        string.Format("ReportGenerator::Request:GetData:CreateVelvodexAgentInOutboundReport({0}, '{1}', '{2}', '{3}', {4})", taskId, firstDay, lastDay, range, timeout),
                        string.Format("ReportConfig.dbo.CreateQueueReport({0}, {1}, {2}, '{3}')", taskId, firstDay, lastDay, range),
                        SourceId.Sql);
                    data = FunctionService.CreateVelvodexAgentInOutboundReport(reportId, firstDay, lastDay, range, timeout);
                    break;
                case ReportTypeCode.VELVODEX_AGENT_INTERNAL_REPORT:                   
                    SiAuto.Main.LogSource(
                        Level.Message,
                        string.Format("ReportGenerator::Request:GetData:CreateVelvodexAgentInternalReport({0}, '{1}', '{2}', '{3}', {4})", taskId, firstDay, lastDay, range, timeout),
                        string.Format("ReportConfig.dbo.CreateQueueReport({0}, {1}, {2}, '{3}')", taskId, firstDay, lastDay, range),
                        SourceId.Sql);
                    data = FunctionService.CreateVelvodexAgentInternalReport(reportId, firstDay, lastDay, range, timeout);
                    break;
                case ReportTypeCode.VELVODEX_ITEMISED_BILL_REPORT:                   
                    SiAuto.Main.LogSource(
                        Level.Message,
                        string.Format("ReportGenerator::Request:GetData:CreateVelvodexItemisedBillReport({0}, '{1}', '{2}', '{3}', {4})", taskId, firstDay, lastDay, range, timeout),
                        string.Format("ReportConfig.dbo.CreateQueueReport({0}, {1}, {2}, '{3}')", taskId, firstDay, lastDay, range),
                        SourceId.Sql);
                    data = FunctionService.CreateVelvodexItemisedBillReport(reportId, firstDay, lastDay, range, timeout);
                    break;
            }
            // Rework and Rename header labels
            if (headers != null && data != null && data.Any())
            {
                // The header rows are collected first, and IndexOf then finds each row's position
                // in data so it can be written through the list.
                var rows = data.Where(row => row.RowType == "header").ToList();
                foreach (var row in rows)
                {
                    var headerRowIndex = data.IndexOf(row);
                    // Covers the fixed columns Col0 to Col49. A non-null header label replaces the
                    // row's value and a null one keeps it: headers Col2 "Calls" over "c2" gives
                    // "Calls", while a null Col3 leaves the old label.
                    for (int i = 0; i < 50; i++)
                    {
                        var colIndex = "Col" + i;
                        data[headerRowIndex][colIndex] = headers[colIndex] ?? data[headerRowIndex][colIndex];
                    }
                }

                // Runs only when the relabel step ran, so an empty result is not logged here.
                SiAuto.Main.LogCollection(Level.Message, "ReportGenerator::Request:GetData:Data", data);
            }
            SiAuto.Main.LogSource(
                Level.Message,
                string.Format("ReportGenerator::Request:GetData:PostProcessing({0}, '{1}', '{2}', {3})", taskId, firstDay, lastDay, timeout),
                string.Format("ReportConfig.dbo.PostProcessing {0}, {1}, {2}", taskId, firstDay, lastDay),
                SourceId.Sql);
            FunctionService.PostProcessing(taskId, firstDay, lastDay, range, urlParameters, timeout);
            return data;
        }

        /// <summary>
        /// Resolves the special parameters, then lets GetSQLQueries fill
        /// CustomReportHelper.Queries, and executes only the first query. It returns null when
        /// there is no query, and rethrows any exception after logging it with its stack trace
        /// intact. The seedDate parameter hides the field of the same name.
        /// </summary>
        public DataSet GetData(Query query, int reportId, int reportTypeId, int taskId, DateTime seedDate, string urlParameters, int timeout)
        {            
            // Setting DATABASE_QUERY makes ToCsvString keep the first column of each row.
            reportTypeCode = ReportTypeCode.DATABASE_QUERY;
            DataSet dsResults = null;
            try
            {
                CustomReportHelper.ResolveSpecialParameters(seedDate, urlParameters);

                //Get SQL
                CustomReportHelper.GetSQLQueries(query);

                if (CustomReportHelper.Queries.Count > 0)
                {
                    // Both bounds are the current time in the sortable "s" pattern
                    // (yyyy-MM-ddTHH:mm:ss), and the range is empty, because a query report
                    // carries no period of its own.
                    string sTestDate = DateTime.Now.ToString("s");
                    string eTestDate = DateTime.Now.ToString("s");
                    string range = string.Empty;

                    SiAuto.Main.LogMessage(string.Format("ReportGenerator::Request:GetData:PreProcessing({0}, '{1}', '{2}', {3})", taskId, sTestDate, eTestDate, timeout));
                    FunctionService.PreProcessing(taskId, sTestDate, eTestDate, range, urlParameters, timeout);

                    var firstSql = CustomReportHelper.Queries.First();

                    //Execute Query
                    SiAuto.Main.LogObject(Level.Message, "ReportGenerator::Request:GetData:Executing query", firstSql);
                    // Only the first query's SQL runs, with the caller's timeout.
                    dsResults = DataService.SqlQuery(firstSql.SQL, timeout);
                    SiAuto.Main.LogDataSet(Level.Message, dsResults);
                    SiAuto.Main.LogMessage(string.Format("ReportGenerator::Request:GetData:PostProcessing({0}, '{1}', '{2}', {3})", taskId, sTestDate, eTestDate, timeout));
                    FunctionService.PostProcessing(taskId, sTestDate, eTestDate, range, urlParameters, timeout);
                }
            }
            catch (Exception ex)
            {
                SiAuto.Main.LogException("ReportGenerator::Request:GetData", ex);
                throw;
            }

            return dsResults;
        }

        /// <summary>
        /// Runs the same two helper steps as the query GetData overload but executes nothing. It
        /// returns the first query's Description with every "T00:00:00" removed, so midnight
        /// timestamps show as plain dates, or an empty string when there is no query.
        /// </summary>
        public string ReplaceSpecialParams(Query query, DateTime seedDate, string urlParameters)
        {
            string sql = string.Empty;

            CustomReportHelper.ResolveSpecialParameters(seedDate, urlParameters);

            //Get SQL
            CustomReportHelper.GetSQLQueries(query);

            if (CustomReportHelper.Queries.Count > 0)
            {
                sql = CustomReportHelper.Queries.First().Description;
            }

            return sql.Replace("T00:00:00", string.Empty);
        }

        /// <summary>
        /// Takes the Alias of every column in the order DataService returns them. At least 50
        /// columns are required, or indexing throws ArgumentOutOfRangeException; any beyond 50 are
        /// ignored.
        /// </summary>
        public ColumnDto GetHeaders(int taskId, int reportId, int languageId)
        {
            var dbColumns = DataService.GetAllColumns(taskId, reportId, languageId).Select(c => c.Alias).ToList();
            var headers = new ColumnDto
            {
                RowType = "header",
                Col0 = dbColumns[0],
                Col1 = dbColumns[1],
                Col2 = dbColumns[2],
                Col3 = dbColumns[3],
                Col4 = dbColumns[4],
                Col5 = dbColumns[5],
                Col6 = dbColumns[6],
                Col7 = dbColumns[7],
                Col8 = dbColumns[8],
                Col9 = dbColumns[9],
                Col10 = dbColumns[10],
                Col11 = dbColumns[11],
                Col12 = dbColumns[12],
                Col13 = dbColumns[13],
                Col14 = dbColumns[14],
                Col15 = dbColumns[15],
                Col16 = dbColumns[16],
                Col17 = dbColumns[17],
                Col18 = dbColumns[18],
                Col19 = dbColumns[19],
                Col20 = dbColumns[20],
                Col21 = dbColumns[21],
                Col22 = dbColumns[22],
                Col23 = dbColumns[23],
                Col24 = dbColumns[24],
                Col25 = dbColumns[25],
                Col26 = dbColumns[26],
                Col27 = dbColumns[27],
                Col28 = dbColumns[28],
                Col29 = dbColumns[29],
                Col30 = dbColumns[30],
                Col31 = dbColumns[31],
                Col32 = dbColumns[32],
                Col33 = dbColumns[33],
                Col34 = dbColumns[34],
                Col35 = dbColumns[35],
                Col36 = dbColumns[36],
                Col37 = dbColumns[37],
                Col38 = dbColumns[38],
                Col39 = dbColumns[39],
                Col40 = dbColumns[40],
                Col41 = dbColumns[41],
                Col42 = dbColumns[42],
                Col43 = dbColumns[43],
                Col44 = dbColumns[44],
                Col45 = dbColumns[45],
                Col46 = dbColumns[46],
                Col47 = dbColumns[47],
                Col48 = dbColumns[48],
                Col49 = dbColumns[49],
            };

            // ReplaceHeaderNames loads the columns again and overrides these list-order labels
            // with labels matched by Position.
            return ReplaceHeaderNames(taskId, reportId, languageId, headers);
        }

        /// <summary>
        /// Builds a new header row in which Col h takes the alias of the first column whose
        /// Position is h+1. Position 1 with alias "Agent" gives Col0 "Agent". A missing position or
        /// a null alias falls back to currentHeaders, which must not be null; positions below 1 or
        /// above 50 are never used.
        /// </summary>
        public ColumnDto ReplaceHeaderNames(int taskId, int reportId, int languageId, ColumnDto currentHeaders)
        {
            var dbColumnsHeaders = DataService.GetAllColumns(taskId, reportId, languageId).ToList();
            Func<int, string> getHeaderName = (pos) => dbColumnsHeaders.FirstOrDefault(header => header.Position == pos)?.Alias;
            var newHeaders = new ColumnDto()
            {
                RowType = "header"
            };

            for(int h =0;h<50;h++){
                newHeaders["Col" + h] = getHeaderName(h + 1) ?? currentHeaders["Col" + h];
            }

            return newHeaders;
        }

        /// <summary>
        /// All parts of namePrefix before the last backslash become subfolders, and the last part
        /// is the date text. For example, "A\\B\\d" gives the subpath "A\\B" and the date "d". The
        /// extension is appended as given, so it must carry its own dot.
        /// </summary>
        public string BuildFileName(
            string fileExtention,
            string namePrefix,
            bool custom = false,
            TargetFolder targetFolder = TargetFolder.Reports,
            string pFileName = null)
        {
            var nameParts = namePrefix.Split('\\');
            var reportPath = string.Empty;
            // With no backslash the loop does not run and no subfolder is added.
            for (int i = 0; i < nameParts.Count() - 1; i++)
            {
                reportPath += "\\" + nameParts[i];
            }

            var root = string.Empty;
            // Each target has its own configurable root, with the listed default.
            switch (targetFolder)
            {
                case TargetFolder.Live:
                    root = Configurator.Get("LiveReportsRootFolder", "Reports\\Html");
                    break;
                case TargetFolder.Json:
                    root = Configurator.Get("JsonReportsRootFolder", "Reports\\JSON");
                    break;
                case TargetFolder.Reports:
                default:
                    root = Configurator.Get("ReportsRootFolder", "Reports");
                    break;
            }           
            
            // Only the Reports target adds task and report folders, after removing \ / : * ? " < >
            // |. For Live and Json these are empty, and Path.Combine skips empty segments. Task
            // and Report must be set for Reports.
            var taskName = targetFolder == TargetFolder.Reports ? Regex.Replace(Task.Name, @"[\\/:*?""<>|]", "") : string.Empty;
            var report = targetFolder == TargetFolder.Reports ? Regex.Replace(Report.ReportName, @"[\\/:*?""<>|]", "") : string.Empty;
            // If the configured root is absolute, Path.Combine drops the startup path and uses the
            // root directly.
            var taskPath = Path.Combine(new[] { Application.StartupPath, root, taskName, report, reportPath.TrimStart('\\') });
            
            // Create root directory if not exist
            if (!Directory.Exists(taskPath))
            {
                // CreateDirectory also creates any missing intermediate folders.
                Directory.CreateDirectory(taskPath);
            }
            
            var dateString = nameParts.Last();
            
            // A custom name uses the last part verbatim as its prefix. Otherwise it must parse as
            // a date in Culture, or DateTime.Parse throws FormatException.
            if (!custom && !string.IsNullOrEmpty(dateString))
            {
                var fileDate = DateTime.Parse(dateString, Culture);
                // The week label is "KW" only when the task language's ISO code is exactly
                // "de-DE", otherwise "CW".
                var prefix =
                    DataService.GetLanguageIsoCode(Task.Language_ID).Equals("de-DE")
                    ? "KW"
                    : "CW";
                // get report range
                dateString = fileDate.Year.ToString();
                // The ranges are separate checks, but since the strings differ at most one
                // applies. Any other range keeps only the year; WeekInDays appends to the year,
                // giving "yyyy KW n".
                if (Task.Range.Equals("MonthInDays"))
                {
                    dateString = string.Format("{0:yyyy-MM}", fileDate);
                }
                if (Task.Range.Equals("WeekInDays"))
                {                    
                    dateString += string.Format(" {0} {1}", prefix, CalendarParser.GetCalendarWeek(fileDate));
                }
                if (Task.Range.Equals("DayInHours"))
                {
                    dateString = string.Format("{0:yyyy-MM-dd}", fileDate);
                }
            }
            
            // The space separates the date prefix from the name, giving "<date> <name><ext>".
            if (!string.IsNullOrEmpty(dateString))
            {
                dateString += " ";
            }

            // pFileName, when given, replaces the task name as the file name.
            var simpleFileName = pFileName ?? Task.Name;
            var formattedFileName = dateString + simpleFileName + fileExtention;

            return Path.Combine(taskPath, formattedFileName.TrimStart(' '));
        }

        /// <summary>
        /// Replaces any existing file and writes the text in the request's encoding, or UTF-8. The
        /// xml flag only changes how the content is logged. The folder must exist, and the path is
        /// returned so calls can be chained, as Send does.
        /// </summary>
        public string SaveFile(string data, string filePath, bool xml = false)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            if (xml)
            {
                SiAuto.Main.LogSource(Level.Message, "ReportGenerator::Request:SaveFile:Saving XML data to file:" + filePath, data, SourceId.Xml);
            }
            else
            {
                SiAuto.Main.LogText(Level.Message, "ReportGenerator::Request:SaveFile:Saving data to file:" + filePath, data);
            }

            File.WriteAllText(filePath, data, Encoding ?? Encoding.UTF8);

            return filePath;
        }

        /// <summary>
        /// A missing file yields an empty string instead of an exception. It reads with the same
        /// encoding fallback as SaveFile, so it matches what that method wrote.
        /// </summary>
        public string ReadFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return string.Empty;
            }

            return File.ReadAllText(filePath, Encoding ?? Encoding.UTF8);
        }

        /// <summary>
        /// Deserializes into any given type and returns null on any error, without logging, unlike
        /// ToRequest; callers cast the result.
        /// </summary>
        public object Deserialize(string response, Type type)
        {
            object messageData;
            using (TextReader reader = new StringReader(response))
            {
                var serializer = new XmlSerializer(type);
                try
                {
                    messageData = serializer.Deserialize(reader);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            return messageData;
        }

        /// <summary>
        /// History is written only when two configuration checks pass, then everything is passed
        /// through to DataService unchanged.
        /// </summary>
        public void RegisterHistoryEntry(
            int taskId,
            string reportKind,
            string firstDay,
            string lastDay,
            string range,
            string language,
            string xmlDataStr,
            string callDate,
            string callType,
            string username,
            string status,
            string notes,
            int timeout)
        {

            // The default is "true", so nothing is recorded unless the setting is present and not
            // "true" in any letter case.
            var option = Configurator.Get("DoNotLogHistory", "true").ToLower();
            if (option.Equals("true"))
            {
                SiAuto.Main.LogMessage("ReportGenerator::DoNotLogHistory = " + option);
                return;
            }

            // This is a case-insensitive substring test on the whole setting: "ann" is skipped
            // when the list holds "joanna". An empty username is always skipped, and a null one
            // throws.
            var callerList = Configurator.Get("DoNotLogHistoryWhenCaller", "").ToLower();
            if (callerList.Contains(username.ToLower()))
            {
                SiAuto.Main.LogMessage("ReportGenerator::DoNotLogHistoryWhenCaller = " + callerList);
                return;
            }                        

            DataService.RegisterHistoryEntry(taskId, reportKind, firstDay, lastDay, range, language, xmlDataStr, callDate, callType, username, status, notes, timeout);            
        }
        #endregion Methods
    }
}

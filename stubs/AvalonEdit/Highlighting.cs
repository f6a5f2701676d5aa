// Stand-in for AvalonEdit's highlighting API (ICSharpCode.AvalonEdit.Highlighting / .Xshd; no WPF build of
// AvalonEdit is served by the registry). ReportDetailsView calls
// HighlightingLoader.Load(XmlReader, HighlightingManager.Instance) on HighlightTextEditor\SqlSyntax.xshd
// and hands the result to TextEditor.SyntaxHighlighting. The loader reads the definition's name and the
// keyword lists of the .xshd file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    /// <summary>
    /// Keeps the loaded highlighting definitions by name.
    /// </summary>
    public class HighlightingManager
    {
        private static readonly HighlightingManager instance = new HighlightingManager();
        private readonly Dictionary<string, IHighlightingDefinition> definitions =
            new Dictionary<string, IHighlightingDefinition>(StringComparer.OrdinalIgnoreCase);

        public static HighlightingManager Instance
        {
            get { return instance; }
        }

        public IHighlightingDefinition GetDefinition(string name)
        {
            IHighlightingDefinition definition;
            return definitions.TryGetValue(name, out definition) ? definition : null;
        }

        public void RegisterHighlighting(string name, IHighlightingDefinition definition)
        {
            definitions[name] = definition;
        }
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    public static class HighlightingLoader
    {
        /// <summary>
        /// Reads an .xshd syntax definition (its name and the words of its Keywords elements) and
        /// registers it with the manager under its name.
        /// </summary>
        public static IHighlightingDefinition Load(XmlReader reader, HighlightingManager manager)
        {
            if (reader == null) throw new ArgumentNullException("reader");
            var document = XDocument.Load(reader);
            var root = document.Root;
            if (root == null || root.Name.LocalName != "SyntaxDefinition")
                throw new XmlException("Not an .xshd syntax definition: root element must be SyntaxDefinition.");
            var name = (string)root.Attribute("name");
            var keywords = root.Descendants()
                .Where(e => e.Name.LocalName == "Keywords")
                .SelectMany(e => e.Elements().Where(w => w.Name.LocalName == "Word").Select(w => w.Value.Trim()))
                .Where(w => w.Length > 0)
                .ToList();
            var definition = new XshdHighlightingDefinition(name, keywords);
            if (manager != null && !string.IsNullOrEmpty(name)) manager.RegisterHighlighting(name, definition);
            return definition;
        }
    }

    public class XshdHighlightingDefinition : IHighlightingDefinition
    {
        public XshdHighlightingDefinition(string name, IList<string> keywords)
        {
            Name = name;
            Keywords = keywords;
        }

        public string Name { get; private set; }

        public IList<string> Keywords { get; private set; }
    }
}

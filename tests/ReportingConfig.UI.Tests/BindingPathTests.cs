using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ReportingConfig.UI.ViewModels;
using Xunit;

namespace ReportingConfig.UI.Tests
{
    /// <summary>
    /// Every {Binding} of the XAML 007 builds names a public property of the view model its view gets
    /// (a Locator property in XAML or code-behind), or of the items of the list it sits in.
    /// </summary>
    public class BindingPathTests
    {
        private static readonly Regex LocatorInXaml = new Regex(@"^\{Binding (?:Path=)?(\w+), Source=\{StaticResource Locator\}\}$");
        private static readonly Regex LocatorInCode = new Regex(@"Resources\[""Locator""\]\)\.(\w+)");

        private readonly List<string> failures = new List<string>();
        private int checkedPaths;
        private string file;

        [Fact]
        public void EveryBindingPathNamesAPropertyOfTheViewModel()
        {
            var project = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(project, "007_ReportingConfigUI", "ReportingConfig.UI.csproj")))
                project = Path.GetDirectoryName(project);
            project = Path.Combine(project, "007_ReportingConfigUI");
            var csproj = XDocument.Load(Path.Combine(project, "ReportingConfig.UI.csproj"));
            var removed = new HashSet<string>(csproj.Descendants().Where(e => e.Name.LocalName == "Page" || e.Name.LocalName == "Compile")
                .Select(e => (string)e.Attribute("Remove")).Where(r => r != null).Select(r => r.Replace('\\', '/')));

            foreach (var path in Directory.GetFiles(Path.Combine(project, "src"), "*.xaml", SearchOption.AllDirectories))
            {
                file = path.Substring(project.Length + 1).Replace('\\', '/');
                if (removed.Contains(file) || file == "src/App.xaml") continue;
                var codeBehind = new[] { path + ".cs", path.Replace(".xaml", ".2.xaml.cs") }
                    .Where(f => File.Exists(f) && !removed.Contains(f.Substring(project.Length + 1).Replace('\\', '/')));
                var fromCode = codeBehind.Select(f => LocatorInCode.Match(File.ReadAllText(f))).FirstOrDefault(m => m.Success);
                Walk(XDocument.Load(path).Root, fromCode == null ? null : Locator(fromCode.Groups[1].Value), null);
            }

            Assert.True(checkedPaths > 100, "only " + checkedPaths + " binding paths found");
            Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
        }

        private static Type Locator(string property)
        {
            return typeof(ViewModelLocator).GetProperty(property)?.PropertyType;
        }

        /// <summary>context: the view model bound here; items: the item type of the list this element sits in.</summary>
        private void Walk(XElement element, Type context, Type items)
        {
            var dataContext = element.Attributes().FirstOrDefault(a => a.Name.LocalName == "DataContext")?.Value
                ?? element.Elements().Where(e => e.Name.LocalName.EndsWith(".DataContext")).Elements()
                    .Select(b => "{Binding " + (string)b.Attribute("Path") + ", Source=" + (string)b.Attribute("Source") + "}").FirstOrDefault();
            var locator = dataContext == null ? null : LocatorInXaml.Match(dataContext);
            if (locator != null && locator.Success)
            {
                context = Locator(locator.Groups[1].Value);
                if (context == null) failures.Add(file + ": Locator has no " + locator.Groups[1].Value);
            }
            if (element.Name.LocalName.EndsWith("DataTemplate")) context = items;

            Type listItems = items;
            foreach (var attribute in element.Attributes().Where(a => a.Name.LocalName != "DataContext"))
            {
                var target = attribute.Name.LocalName == "DisplayMemberBinding" ? items : context;
                var type = Check(attribute.Value, target);
                if (attribute.Name.LocalName == "ItemsSource" && type != null)
                    listItems = type.GetInterfaces().Concat(new[] { type })
                        .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0];
            }
            var displayMemberPath = (string)element.Attribute("DisplayMemberPath");
            if (displayMemberPath != null) Check("{Binding " + displayMemberPath + "}", listItems);

            foreach (var child in element.Elements()) Walk(child, context, listItems);
        }

        /// <summary>Checks the path of a {Binding} against the type; returns the type the path ends at.</summary>
        private Type Check(string value, Type type)
        {
            if (!value.StartsWith("{Binding") || Regex.IsMatch(value, @"Source=|RelativeSource|ElementName")) return null;
            var arguments = value.Substring(8, value.Length - 9).Split(',').Select(a => a.Trim()).ToList();
            var path = arguments.Select(a => a.StartsWith("Path=") ? a.Substring(5) : a).FirstOrDefault(a => a.Length > 0 && !a.Contains("="));
            if (path == null) return null;
            checkedPaths++;
            if (type == null)
            {
                failures.Add(file + ": no view model known for {Binding " + path + "}");
                return null;
            }
            foreach (var name in path.Split('.'))
            {
                PropertyInfo property;
                try { property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance); }
                catch (AmbiguousMatchException) { property = type.GetProperties().First(p => p.Name == name); }
                if (property == null)
                {
                    failures.Add(file + ": " + type.Name + " has no " + name + " (" + path + ")");
                    return null;
                }
                try { type = property.PropertyType; }
                catch (Exception) { return null; } // a WPF type Mono cannot load: the name exists, the rest is not checked
            }
            return type;
        }
    }
}

// Stand-in for Gurock.SmartInspect (commercial logging library, not served by any registry).
// Only the members the project calls. Nothing is written unless a loaded configuration
// (a .sic file with "Enabled = True" and a file(filename="...") connection) says so; then each
// entry is appended as a line to that file. Never writes to standard output.
namespace Gurock.SmartInspect
{
    using System;
    using System.Collections;
    using System.Data;
    using System.IO;
    using System.Text.RegularExpressions;

    public enum Level { Debug, Verbose, Message, Warning, Error, Fatal, Control }

    public enum SourceId { Html, JavaScript, VbScript, Perl, Sql, Ini, Python, Xml }

    public class SmartInspect
    {
        private readonly object sync = new object();
        private string connections = string.Empty;

        public bool Enabled { get; set; }
        public Level Level { get; set; } = Level.Debug;
        internal string FileName { get; private set; }

        public string Connections
        {
            get { return connections; }
            set
            {
                connections = value ?? string.Empty;
                var match = Regex.Match(connections, @"file\s*\(\s*filename\s*=\s*""?([^"",)]+)""?", RegexOptions.IgnoreCase);
                FileName = match.Success ? match.Groups[1].Value.Trim() : null;
            }
        }

        /// <summary>Reads "Key = Value" lines (Enabled, Level, Connections) of a .sic file.</summary>
        public void LoadConfiguration(string fileName)
        {
            foreach (var line in File.ReadAllLines(fileName))
            {
                var parts = line.Split(new[] { '=' }, 2);
                if (parts.Length != 2) continue;
                var key = parts[0].Trim();
                var value = parts[1].Trim();
                if (key.Equals("Enabled", StringComparison.OrdinalIgnoreCase))
                    Enabled = value.Equals("True", StringComparison.OrdinalIgnoreCase);
                else if (key.Equals("Level", StringComparison.OrdinalIgnoreCase) || key.Equals("DefaultLevel", StringComparison.OrdinalIgnoreCase))
                    Level = (Level)Enum.Parse(typeof(Level), value, true);
                else if (key.Equals("Connections", StringComparison.OrdinalIgnoreCase))
                    Connections = value;
            }
        }

        internal void Write(Level level, string title)
        {
            if (!Enabled || FileName == null || level < Level) return;
            lock (sync)
                File.AppendAllText(FileName, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}\t{level}\t{title}{Environment.NewLine}");
        }
    }

    public static class SiAuto
    {
        public static readonly SmartInspect Si = new SmartInspect();
        public static readonly Session Main = new Session(Si, "Main");
    }

    public class Session
    {
        private readonly SmartInspect parent;

        public Session(SmartInspect parent, string name)
        {
            this.parent = parent;
            Name = name;
        }

        public string Name { get; }
        public Level Level { get; set; } = Level.Debug;

        private void Write(Level level, string title) => parent.Write(level, title);
        private static string Format(string fmt, object[] args) => args == null || args.Length == 0 ? fmt : string.Format(fmt, args);
        private static string Join(IEnumerable items)
        {
            if (items == null) return "null";
            var list = new System.Collections.Generic.List<string>();
            foreach (var item in items) list.Add(Convert.ToString(item));
            return string.Join(", ", list);
        }

        public void EnterMethod(string name) => Write(Level.Message, "Enter " + name);
        public void EnterMethod(Level level, string name) => Write(level, "Enter " + name);
        public void LeaveMethod(string name) => Write(Level.Message, "Leave " + name);
        public void LeaveMethod(Level level, string name) => Write(level, "Leave " + name);
        public void EnterThread(string name) => Write(Level.Message, "Enter thread " + name);
        public void EnterThread(Level level, string name) => Write(level, "Enter thread " + name);
        public void LeaveThread(string name) => Write(Level.Message, "Leave thread " + name);
        public void LeaveThread(Level level, string name) => Write(level, "Leave thread " + name);

        public void LogMessage(string fmt, params object[] args) => Write(Level.Message, Format(fmt, args));
        public void LogMessage(Level level, string fmt, params object[] args) => Write(level, Format(fmt, args));
        public void LogVerbose(string fmt, params object[] args) => Write(Level.Verbose, Format(fmt, args));
        public void LogError(string fmt, params object[] args) => Write(Level.Error, Format(fmt, args));
        public void LogString(string title, string value) => Write(Level.Message, title + " = " + value);
        public void LogString(Level level, string title, string value) => Write(level, title + " = " + value);
        public void LogText(string title, string text) => Write(Level.Message, title + "\n" + text);
        public void LogText(Level level, string title, string text) => Write(level, title + "\n" + text);
        public void LogInt(string title, int value) => Write(Level.Message, title + " = " + value);
        public void LogInt(Level level, string title, int value) => Write(level, title + " = " + value);
        public void LogBool(string title, bool value) => Write(Level.Message, title + " = " + value);
        public void LogBool(Level level, string title, bool value) => Write(level, title + " = " + value);
        public void LogFloat(string title, float value) => Write(Level.Message, title + " = " + value);
        public void LogFloat(Level level, string title, float value) => Write(level, title + " = " + value);
        public void LogDateTime(string title, DateTime value) => Write(Level.Message, title + " = " + value.ToString("o"));
        public void LogDateTime(Level level, string title, DateTime value) => Write(level, title + " = " + value.ToString("o"));
        public void LogValue(string title, object value) => Write(Level.Message, title + " = " + value);
        public void LogValue(Level level, string title, object value) => Write(level, title + " = " + value);
        public void LogObject(string title, object value) => Write(Level.Message, title + " = " + value);
        public void LogObject(Level level, string title, object value) => Write(level, title + " = " + value);
        public void LogCollection(string title, IEnumerable items) => Write(Level.Message, title + " = [" + Join(items) + "]");
        public void LogCollection(Level level, string title, IEnumerable items) => Write(level, title + " = [" + Join(items) + "]");
        public void LogArray(string title, Array items) => Write(Level.Message, title + " = [" + Join(items) + "]");
        public void LogArray(Level level, string title, Array items) => Write(level, title + " = [" + Join(items) + "]");
        public void LogDictionary(string title, IDictionary items) => LogDictionary(Level.Message, title, items);
        public void LogDictionary(Level level, string title, IDictionary items)
        {
            var list = new System.Collections.Generic.List<string>();
            if (items != null) foreach (DictionaryEntry e in items) list.Add(e.Key + "=" + e.Value);
            Write(level, title + " = {" + string.Join(", ", list) + "}");
        }
        public void LogSource(string title, string source, SourceId id) => Write(Level.Message, title + " (" + id + ")\n" + source);
        public void LogSource(Level level, string title, string source, SourceId id) => Write(level, title + " (" + id + ")\n" + source);
        public void LogDataSet(DataSet dataSet) => LogDataSet(Level.Message, dataSet);
        public void LogDataSet(Level level, DataSet dataSet) => Write(level, "DataSet " + dataSet?.DataSetName + "\n" + dataSet?.GetXml());
        public void LogException(Exception e) => Write(Level.Error, e?.ToString());
        public void LogException(string title, Exception e) => Write(Level.Error, title + ": " + e);
        public void LogThread(string title, System.Threading.Thread thread) => Write(Level.Message, title + " = " + thread?.ManagedThreadId);
        public void LogThread(Level level, string title, System.Threading.Thread thread) => Write(level, title + " = " + thread?.ManagedThreadId);
        public void LogAppDomain(string title, AppDomain domain) => Write(Level.Message, title + " = " + domain?.FriendlyName);
        public void LogAppDomain(Level level, string title, AppDomain domain) => Write(level, title + " = " + domain?.FriendlyName);
        public void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e) => LogException("Unhandled exception", e.ExceptionObject as Exception);
        public void EnterMethod(Level level, object instance, string name) => Write(level, "Enter " + name);
        public void LeaveMethod(Level level, object instance, string name) => Write(level, "Leave " + name);
        public void EnterMethod(object instance, string name) => Write(Level.Message, "Enter " + name);
        public void LeaveMethod(object instance, string name) => Write(Level.Message, "Leave " + name);
        public void LogSeparator() => Write(Level.Message, new string('-', 40));
        public void LogSql(Level level, string title, string sql) => Write(level, title + "\n" + sql);
        public void LogDataTable(Level level, string title, DataTable table) => Write(level, title + " (" + table?.Rows.Count + " rows)");
    }
}

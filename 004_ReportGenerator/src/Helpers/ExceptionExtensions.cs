using System;
using System.IO;
using System.Text.RegularExpressions;

namespace ReportGenerator.Helpers
{
    public static class ExceptionExtensions 
    {
        public static string RemoveExceptionPath(this Exception value)
        {
            string exceptionString = value.ToString();

            // A match ends at the first character Windows forbids in names, such as ':' or a line
            // break.
            var regex = new Regex(@"\b[a-z]:\\(?:[^\\/:*?""<>|\r\n]+\\)*[^\\/:*?""<>|\r\n]*", RegexOptions.IgnoreCase);
            var matches = regex.Matches(exceptionString);

            foreach (Match match in matches)
            {
                exceptionString = exceptionString.Replace(match.Value, Path.GetFileName(match.Value));
            }
            
            return exceptionString;
        }
    }
}

/*
 * Returns the exception's full text with each absolute drive path cut down to its file name, so
 * C:\src\App\Foo.cs becomes Foo.cs.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace ReportingConfig.UI.HelpClasses
{
     public static class ExceptionExtensions
    {
         public static string RemoveExceptionPath(this Exception value)
         {
             string result = value.ToString();
             var regex = new Regex(@"\b[a-z]:\\(?:[^\\/:*?""<>|\r\n]+\\)*[^\\/:*?""<>|\r\n]*", RegexOptions.IgnoreCase);
             foreach( Match match in regex.Matches(result) )
             {
                 // Replace swaps every occurrence of the path at once, so later matches of the
                 // same path find nothing left to change.
                 result = result.Replace(match.Value, Path.GetFileName(match.Value));
             }
             return result;
         }
    }
}

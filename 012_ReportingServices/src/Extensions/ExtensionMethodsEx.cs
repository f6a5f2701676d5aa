/*
 * Serializes any object to JSON with fastJSON, optionally wrapped as a call of the named function,
 * and returns an empty string when serialization fails.
 */
namespace Extensions
{
    using System;

    using fastJSON;
    using Trace;


    public static class ExtensionMethodsEx
    {
        public static string ToJSON(this object value, string FunctionName = "", bool enableSerializerExtensions = false, bool enableFastGuid = false, bool enableOptimizedDatasetSchema = false, bool serializeNullValues = true)
        {
            string Json;

            try
            {
                // These are fastJSON's static settings, so each call overwrites them, and they
                // stay in force for later serializations anywhere in the process.
                JSON.Parameters.UseExtensions = enableSerializerExtensions;
                JSON.Parameters.UseFastGuid = enableFastGuid;
                JSON.Parameters.UseOptimizedDatasetSchema = enableOptimizedDatasetSchema;
                JSON.Parameters.SerializeNullValues = serializeNullValues;

                // A null value is serialized as an empty string. Backslashes are doubled before
                // quotes are escaped, so the backslash added for it's → it\'s is not doubled
                // again.
                Json = !String.IsNullOrEmpty(FunctionName) ? FunctionName + "('" + JSON.ToJSON(value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'") + "')" : JSON.ToJSON(value ?? string.Empty);
            }

            catch (NullReferenceException) { Json = String.Empty; }
            catch (ArgumentException) { Json = String.Empty; }

            catch (Exception e)
            {
                // Only failures other than null-reference and argument errors are logged.
                Tracing.Default.TryLogException("Reporting::Extension:ToJSON", e);
                Json = String.Empty;
            }

            return Json;
        }
    }
}

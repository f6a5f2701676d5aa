using System;

namespace ReportingConfig.UI.HelpClasses
{
    /// <summary>
    /// Class used to force build engine to copy Themes.dll to the output
    /// directory in a derived DLL's build. Fixes bug introduced in 4.0.
    /// </summary>
    public class IncludeWorkaround
    {
        /// <summary>
        /// The typeof reference alone creates the assembly dependency; calling this does nothing.
        /// </summary>
        public static void Dummy()
        {

            Action<Type> A = (tt) => { };
            Type t = typeof(Microsoft.Windows.Themes.PlatformCulture);
            A.Invoke(t);
        }
    }

}

// Stand-in for Infralution.Localization.Wpf's CultureManager (commercial, not served by any registry).
// Only UICulture is called (App, MainWindow, ColumnList/ReportColumns/ReportGeneration view models):
// reading it gives the culture the UI shows, setting it switches the UI thread's culture.
using System;
using System.Globalization;
using System.Threading;

namespace Infralution.Localization.Wpf
{
    public static class CultureManager
    {
        private static CultureInfo uiCulture;

        /// <summary>
        /// Raised after UICulture has been changed.
        /// </summary>
        public static event EventHandler UICultureChanged;

        /// <summary>
        /// The culture the user interface is shown in; defaults to the current thread's UI culture.
        /// Setting it also sets the current thread's CurrentUICulture and CurrentCulture.
        /// </summary>
        public static CultureInfo UICulture
        {
            get { return uiCulture ?? Thread.CurrentThread.CurrentUICulture; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                if (value.Equals(uiCulture)) return;
                uiCulture = value;
                Thread.CurrentThread.CurrentUICulture = value;
                Thread.CurrentThread.CurrentCulture = value;
                var handler = UICultureChanged;
                if (handler != null) handler(null, EventArgs.Empty);
            }
        }
    }
}

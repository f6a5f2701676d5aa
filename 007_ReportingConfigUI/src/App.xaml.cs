/*
 * A static constructor runs once, before the application object is first used, and prepares
 * process-wide state. It sets up the MVVM Light dispatcher helper, hooks unhandled-exception
 * handlers on the UI dispatcher and the AppDomain, and configures SmartInspect logging. It then
 * picks the UI culture from configuration, limited to two supported codes, loads the calendar and
 * sets the default WPF element language to match. Both handlers log the exception and show a
 * localized error box; only the dispatcher handler can keep the application running.
 */
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows;
using ReportingConfig.UI.Configuration;
using ReportingConfig.ModelsAndContracts.Properties;
using Gurock.SmartInspect;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.Calendar;

namespace ReportingConfig.UI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        static App()
        {
            // Must run before the next line, which reads UIDispatcher from the helper.
            DispatcherHelper.Initialize();
            DispatcherHelper.UIDispatcher.UnhandledException += App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += UnhandledApplicationException;

            // A .sic file next to the executable overrides logging settings; without it, logging
            // goes to a named pipe that reconnects every 10 units.
            var sicPath = Path.Combine(System.Windows.Forms.Application.StartupPath, "ReportingConfig.sic");

            if (File.Exists(sicPath))
                SiAuto.Si.LoadConfiguration(sicPath);
            else
                SiAuto.Si.Connections = "pipe(reconnect=true, reconnect.interval=10)";

           

            // Added after the logging setup, so AppDomain failures reach this SmartInspect handler
            // as well as UnhandledApplicationException, which was subscribed first and therefore
            // runs first.
            AppDomain.CurrentDomain.UnhandledException += SiAuto.Main.UnhandledExceptionHandler;
            

            SiAuto.Main.LogMessage("ReportConfig::App:Application started");

           // The only cultures accepted; any other configured value falls back to en-GB.
           var languageCodes = new List<string>()
            {
                "de-DE",
                "en-GB"
            };

            //Culture
            var cultureName = Configurator.GetConfigItem("Culture", Infralution.Localization.Wpf.CultureManager.UICulture.Name);

            // Example: a configured "fr-FR" is not in the list, so cultureName becomes "en-GB".
            if (!languageCodes.Contains(cultureName))
                cultureName = "en-GB";

            Infralution.Localization.Wpf.CultureManager.UICulture = System.Globalization.CultureInfo.GetCultureInfo(cultureName);
            SiAuto.Main.LogMessage("ReportConfig::App:Setting application language: {0}", cultureName);
            
            CalendarParser.LoadCalendar();
           
            // Set application language for complete application to the selected language
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                    System.Windows.Markup.XmlLanguage.GetLanguage(cultureName))
                    
            );
            
        }

        /// <summary>
        /// Catches exceptions
        /// </summary>
        private static void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            SiAuto.Main.LogException("ReportConfig:App", e.Exception);
            System.Windows.MessageBox.Show(RcLocalization.GlobalUnhandledException_Message, RcLocalization.GlobalUnhandledException_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
            // Marking the exception handled keeps the dispatcher, and so the UI, running after the
            // message box closes.
            e.Handled = true;
        }

        /// <summary>
        /// Catches global exceptions
        /// </summary>
        private static void UnhandledApplicationException(object Sender, UnhandledExceptionEventArgs e)
        {
            SiAuto.Main.LogException("ReportConfig:App", (Exception) e.ExceptionObject);
            System.Windows.MessageBox.Show(RcLocalization.GlobalUnhandledException_Message, RcLocalization.GlobalUnhandledException_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
            // The AppDomain event offers no Handled flag, so this handler records the error in the
            // Windows event log under the "Reporting Configurator" source.
            System.Diagnostics.EventLog.WriteEntry(
                "Reporting Configurator",
                "Unhandled application exception" + Environment.NewLine + ((Exception) e.ExceptionObject).RemoveExceptionPath(), System.Diagnostics.EventLogEntryType.Error);
        }

    }
}

/*
 * Runs once, before any App instance exists, and performs all startup work in a fixed order. First
 * it hooks the unhandled-exception handlers and sets up SmartInspect logging. Then it chooses the
 * UI culture and checks the license, stopping startup if the license is invalid. After that it may
 * test the database connection, loads the residency calendar from a registry date, sets the
 * default WPF language and configures object mapping. The two handlers at the end report failures
 * either as localized message boxes or as Windows Event Log entries.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Infralution.Localization.Wpf;
using ReportingConfig.Business.Managers;
using ReportingConfig.Business.Tools;
using ReportingConfig.Calendar;
using ReportingConfig.ModelsAndContracts.Exceptions;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Communication;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.Mapper;
using ReportingConfig.UI.Views.Windows;
using LicenseStatus = ReportingConfig.UI.ViewModels.Windows.AboutViewModel.LicenseStatus;
using MessageBox = System.Windows.MessageBox;
using SiAuto = Gurock.SmartInspect.SiAuto;
using ReportingConfig.UI.HelpClasses;

namespace ReportingConfig.UI {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application {
        /// <summary>
        /// The handlers are attached before any other step, so exceptions raised on the UI
        /// dispatcher or in the app domain after this point are reported.
        /// </summary>
        static App() {
            // Initialize DispatcherHelper
            GalaSoft.MvvmLight.Threading.DispatcherHelper.Initialize();

            // Add exception handler events
            GalaSoft.MvvmLight.Threading.DispatcherHelper.UIDispatcher.UnhandledException += App_DispatcherUnhandledException;
            // This handler writes to the Event Log. A second app-domain handler from SmartInspect
            // is added below, once logging is configured, so both of them run.
            AppDomain.CurrentDomain.UnhandledException += UnhandledApplicationException;

            #region ---configure logging---
            // The logging configuration file is looked up in the folder the executable started
            // from.
            string sicPath = Path.Combine(System.Windows.Forms.Application.StartupPath, "ReportingConfig.sic");

            if (File.Exists(sicPath)) {
                SiAuto.Si.LoadConfiguration(sicPath);
            } else {
                // When there is no configuration file, logging falls back to a pipe connection
                // that reconnects automatically.
                SiAuto.Si.Connections = "pipe(reconnect=true, reconnect.interval=10)";
            }

            // Activate logging of all uncatched exceptions in the current application domain
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(SiAuto.Main.UnhandledExceptionHandler);

            SiAuto.Main.LogMessage("ReportConfig::App:Application started");
            #endregion

            #region ---Init Culture settings---
            // Initialize the culture, defaults to the current culture
            List<string> availableLocales = new List<string> {"de-DE", "en-GB"};

            // The stored "Culture" setting falls back to the current UI culture name. Any value
            // outside the two supported locales, for example "fr-FR", is replaced by "en-GB".
            string culture = Configurator.Get("Culture", CultureManager.UICulture.Name);
            if (!availableLocales.Contains(culture)) { culture = "en-GB"; }

            CultureManager.UICulture = CultureInfo.GetCultureInfo(culture);

            SiAuto.Main.LogMessage("ReportConfig::App:Setting application language: {0}", culture);
            #endregion


            // Only the first status message is examined, so the license check must return at least
            // one entry.
            StatusBarMessage status = LicenseManager.isLicenseValid().ElementAt(0);
            SiAuto.Main.LogMessage("ReportConfig::App:License state: {0}", status.MessageType);

            if (status.MessageType.Equals(LicenseStatus.Error)) {
                SiAuto.Main.LogMessage("ReportConfig::App:Showing invalid license dialog ");
                MessageBox.Show(RcLocalization.InvalidLicenseException_Message, RcLocalization.InvalidLicenseException_Caption,
                                MessageBoxButton.OK, MessageBoxImage.Hand);
                // With an Error status the application exits with code 0. The return also skips
                // the database test, calendar loading, language override and mapping setup.
                Current.Shutdown(0);
                return;
            }

            

            // Init database connection
            if (Configurator.UseReportDbConnectionSettings) {
                DbConnectionManager.TestDbConnection(null);
            }

            // load residency days
            SiAuto.Main.EnterMethod("loadResidencyDays");
            // When the registry value is absent or not a readable date, no calendar is loaded.
            object residencyValue = Configurator.AppRegistryKey.GetValue("ResidencyChangeDateString");
            DateTime residencyDate;
            if (residencyValue != null && DateTime.TryParse(residencyValue.ToString(), out residencyDate))
                CalendarParser.LoadCalendar(residencyDate);
            SiAuto.Main.LeaveMethod("loadResidencyDays");


            // overwrite the default value of the LanguageProperty
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof (FrameworkElement),
                                                               new FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(culture)));

            // Mapping is configured last, and only when the license check passed.
            AutoMapperBootstrapper.Configure();
        }

        #region ---Exception Handler---
        /// <summary>
        /// Logs the exception wrapped with context, then shows either the license-specific message
        /// or the generic one.
        /// </summary>
        static void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) {
            SiAuto.Main.LogException(new Exception("Unhandled Exception", e.Exception));
       
            if(e.Exception is InvalidLicenseException) {
                MessageBox.Show(RcLocalization.InvalidLicenseException_Message, RcLocalization.InvalidLicenseException_Caption, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else {
                MessageBox.Show(RcLocalization.GlobalUnhandledException_Message, RcLocalization.GlobalUnhandledException_Caption, MessageBoxButton.OK, MessageBoxImage.Hand);
            }


            // Marking the exception handled keeps the application running after the message box
            // instead of letting the dispatcher exception end it.
            e.Handled = true;
        }

        /// <summary>
        /// This app-domain handler cannot stop the process from terminating. It only records the
        /// exception text under the "Reporting Configurator" event source.
        /// </summary>
        static void UnhandledApplicationException(object Sender, UnhandledExceptionEventArgs e) {

            var exception = ((Exception)e.ExceptionObject);

            // Log this error using the Windows NT Event Log
            EventLog.WriteEntry("Reporting Configurator", "Unhandled application exception" + Environment.NewLine + exception.RemoveExceptionPath(), EventLogEntryType.Error);
        }
        #endregion
    }
}

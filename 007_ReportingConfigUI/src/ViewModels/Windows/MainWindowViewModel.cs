/*
 * Runs the main window's menu actions: a database refresh, a template update, a zero-config run,
 * opening configuration windows, switching the UI language and showing version information.
 * Commands are created on first access and cached, and five of them can run only while
 * IsConfigOrAdmin is true. The refresh, template and zero-config handlers share one pattern: raise
 * the work-started event and fill the progress dialog, run the work on a background task, then on
 * the invoking thread raise the work-ended event and show any error. The dialog-opening commands
 * only send a message through Messenger.Default for other code to act on.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using Infralution.Localization.Wpf;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.Log;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.Communication;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.UserControls.ExceptionDisplay;
using WpfComponentsvaldaNo.ProgressDialog;
using MessageBox = System.Windows.MessageBox;
using static Gurock.SmartInspect.SiAuto;

namespace ReportingConfig.UI.ViewModels.Windows
{
    public class MainWindowViewModel : ViewModelBasevaldaNo
    {
        /// <summary>
        /// Used only by the refresh handler; every other action goes through ReportingService,
        /// Configurator or the messenger.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;
        private RelayCommand configureColumnsCommand;
        private RelayCommand refreshCommand;
        private RelayCommand updateTemplateCommand;
        private RelayCommand zeroConfigCommand;
        private RelayCommand configureConnectionsCommand;
        private RelayCommand languageEnglishCommand;
        private RelayCommand languageGermanCommand;
        private RelayCommand changeMailServerCommand;
        private RelayCommand aboutCommand;

        /// <summary>
        /// Set once in the constructor from stored configuration; afterwards only OnZeroConfig
        /// reads ZeroConfig, while the language handlers rewrite the two language flags.
        /// </summary>
        public bool ZeroConfig { get; set; }
        public bool LanguageEnglish { get; set; }
        public bool LanguageGerman { get; set; }

        public MainWindowViewModel(IReportConfigRepository reportConfigRepository)
        {
            Main.LogMessage("ReportConfig::MainWindowViewModel:Constructor");
            this.reportConfigRepository = reportConfigRepository;
            // The stored text is compared with "True" ignoring case, so "TRUE" gives true and
            // "false" gives false, and a missing key falls back to "true" and gives true.
            ZeroConfig = Configurator.GetConfigItem("ZeroConfig", "true").Equals("True", System.StringComparison.OrdinalIgnoreCase);
            // Each language flag comes from its own read of the "Culture" key, compared with its
            // culture name ignoring case.
            LanguageGerman = Configurator.GetConfigItem("Culture", "de-DE").Equals("de-DE", System.StringComparison.OrdinalIgnoreCase);
            LanguageEnglish = Configurator.GetConfigItem("Culture", "en-GB").Equals("en-GB", System.StringComparison.OrdinalIgnoreCase);
            Main.LogBool(Level.Message, "ReportConfig::MainWindowViewModel:Constructor:ZeroConfig", ZeroConfig);
            Main.LogBool(Level.Message, "ReportConfig::MainWindowViewModel:Constructor:LanguageGerman", LanguageGerman);
            Main.LogBool(Level.Message, "ReportConfig::MainWindowViewModel:Constructor:LanguageEnglish", LanguageEnglish);
        }

        public RelayCommand RefreshCommand
        {
            get
            {
                // The command is built on the first get and reused afterwards, so every binding
                // shares one instance; the lambda is checked each time the command's CanExecute is
                // evaluated.
                return refreshCommand ?? (refreshCommand = new RelayCommand(OnRefresh, () => IsConfigOrAdmin));
            }
        }

        public RelayCommand UpdateTemplateCommand
        {
            get
            {
                return updateTemplateCommand ?? (updateTemplateCommand = new RelayCommand(OnUpdateTemplate, () => IsConfigOrAdmin));
            }
        }

        public RelayCommand ConfigureConnectionsCommand
        {
            get 
            { 
                return configureConnectionsCommand ?? (configureConnectionsCommand = new RelayCommand(OnConfigureConnections, () => IsConfigOrAdmin));
            }
        }

        public RelayCommand ConfigureColumnsCommand  
        {
            get 
            {
                return configureColumnsCommand ?? (configureColumnsCommand = new RelayCommand(OnConfigureColumns, () => IsConfigOrAdmin));
            }
        }

        public RelayCommand ZeroConfigCommand
        {
            get
            {
                return zeroConfigCommand ?? (zeroConfigCommand = new RelayCommand(OnZeroConfig, () => IsConfigOrAdmin));
            }
        }

        public RelayCommand LanguageGermanCommand
        {
            get
            {
                // No can-execute predicate is given, so language switching, mail server and about
                // work in every execution mode.
                return languageGermanCommand ?? (languageGermanCommand = new RelayCommand(OnLanguageChangedToGerman));
            }
        }


        public RelayCommand LanguageEnglishCommand
        {
            get
            {
                return languageEnglishCommand ?? (languageEnglishCommand = new RelayCommand(OnLanguageChangedToEnglish));
            }
        }

        public RelayCommand ChangeMailServerCommand
        {
            get
            {
                return changeMailServerCommand ?? (changeMailServerCommand = new RelayCommand(OnChangeMailServer));
            }
        }

        public RelayCommand AboutCommand
        {
            get
            {
                return aboutCommand ?? (aboutCommand = new RelayCommand(OnAbout));
            }
        }

        /// <summary>
        /// Load data from Velvodex database to ReportConfig database.
        /// </summary>
        private void OnRefresh()
        {
            // The progress dialog's title and message are set before the task starts, so the
            // dialog shows the refresh text for this run.
            RaiseWorkStartedEvent();
            ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_DBRefresh;
            ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_DBRefresh;

            // The repository load runs on a thread-pool thread so that the UI thread is not
            // blocked while the databases are read and written.
            Task t = Task.Factory.StartNew(() =>
            {
                Main.LogMessage("ReportConfig::MainWindowViewModel:OnRefresh:Loading data from Velvodex database & updating ReportConfig database...");
                reportConfigRepository.LoadDataFromVelvodexDatabase();
                // Only reached when LoadDataFromVelvodexDatabase returns without throwing.
                Main.LogMessage("ReportConfig::MainWindowViewModel:OnRefresh:Update from Database has been successful.");
            });
            // FromCurrentSynchronizationContext is called here on the thread that ran the command,
            // so the continuation, including the events and the message box, runs on that thread.
            t.ContinueWith(
                delegate
                {
                    RaiseWorkEndedEvent();
                    // The refresh message is sent whether the load succeeded or threw, so
                    // listeners reload what the database holds in both cases.
                    Messenger.Default.Send(new UIRefreshArgs());
                    if (t.Exception != null)
                    {
                        Main.LogException("ReportConfig::MainWindowViewModel:OnRefresh", t.Exception);
                        // t.Exception is an AggregateException that wraps what the task threw, so
                        // its InnerException carries the message shown to the user.
                        MessageBox.Show(t.Exception.InnerException.Message, RcLocalization.Database_Update_Error_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Update reportGenerator template -> write template file with actual configuration of ReportConfig database.
        /// </summary>
        private void OnUpdateTemplate()
        {
            RaiseWorkStartedEvent();
            ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_UpdateTemplate;
            ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_UpdateTemplate;

            Task t = Task.Factory.StartNew(() =>
                {
                    // The returned text is only logged; the user sees an error only when the call
                    // throws.
                    string message = ReportingService.SendRequestToReportGenerator("&templates=", 0);
                    Main.LogMessage("ReportConfig::MainWindowViewModel:OnUpdateTemplate:Update templates result", message);
                });
            t.ContinueWith(
                delegate
                {
                    RaiseWorkEndedEvent();
                    if (t.Exception != null)
                    {
                        // The error caption is the same one used for a failed database refresh.
                        Main.LogException("ReportConfig::MainWindowViewModel:OnUpdateTemplate", t.Exception);
                        MessageBox.Show(t.Exception.InnerException.Message, RcLocalization.Database_Update_Error_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Open window to configure database connection.
        /// </summary>
        private void OnConfigureConnections()
        {
            Messenger.Default.Send(new ConfigureConnectionArgs());
        }

        /// <summary>
        /// Open window to configure report columns.
        /// </summary>
        private void OnConfigureColumns()
        {
            Messenger.Default.Send(new ConfigureColumnsArgs());
        }

        /// <summary>
        /// Change zero config and start, if zero config is enabled report generator.
        /// </summary>
        private void OnZeroConfig()
        {
            Main.LogBool("ReportConfig::MainWindowViewModel:OnZeroConfig::ZeroConfig", ZeroConfig);
            RaiseWorkStartedEvent();
            ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_ZeroConfig;
            ProgressDialogVm.ProgressMessage = RcLocalization.ProgressDialog_ProgressMessage_ZeroConfig;

            // The registry update runs first and the generator request second; if the registry
            // call throws, the request is never sent, and the task's exception reaches the
            // continuation.
            Task t = Task.Factory.StartNew(() =>
            {
                // Update registry value for ZeroConfig
                string message = ReportingService.ConfigureRegistry(new System.Collections.Generic.Dictionary<string, string> { { "ZeroConfig", ZeroConfig.ToString() } });
                Main.LogMessage("ReportConfig::MainWindowViewModel:OnZeroConfig:Set registry keys result", message);
                //true == automatic config of new entries in database
                message = ReportingService.SendRequestToReportGenerator("&zero-config=&full=", 0);
                Main.LogMessage("ReportConfig::MainWindowViewModel:OnZeroConfig:Zero config result", message);
            });
            t.ContinueWith(
                delegate
                {
                    RaiseWorkEndedEvent();
                    if (t.Exception != null)
                    {
                        Main.LogException("ReportConfig::MainWindowViewModel:OnZeroConfig", t.Exception);
                        MessageBox.Show(t.Exception.InnerException.Message, RcLocalization.Database_Update_Error_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Change UI language to German.
        /// </summary>
        private void OnLanguageChangedToGerman()
        {      
            LanguageEnglish = false;
            LanguageGerman = true;
            OnLanguageChanged();
        }

        /// <summary>
        /// Change UI language to English.
        /// </summary>
        private void OnLanguageChangedToEnglish()
        {
            LanguageEnglish = true;
            LanguageGerman = false;
            OnLanguageChanged();
        }

        /// <summary>
        /// Change language.
        /// </summary>
        private void OnLanguageChanged()
        {
            // The language is derived from LanguageEnglish alone: true gives "en-GB", false gives
            // "de-DE".
            string language = LanguageEnglish ? "en-GB" : "de-DE";
            Main.LogString(Level.Message, "ReportConfig::MainWindowViewModel:OnLanguageChanged:Selected language", language);
            //Change language programmatically, works only on resx files
            CultureManager.UICulture = CultureInfo.GetCultureInfo(language);
            // Other view models receive the new culture through this message; the setting is then
            // saved so the constructor reads it on the next start.
            Messenger.Default.Send(new CulturInfoChangedArgs {Culture = new CultureInfo(language)});
            Configurator.SetConfigItem("Culture", language);
            //After changing UI language, the DlgTriggerEdit must be new created, otherwise we have the old language
            Main.LogMessage("ReportConfig::MainWindowViewModel:OnLanguageChanged:Creating a new TriggerDialog with the new UI-Langauge (" + language + ")...");
            HelpClasses.BaseWindow.TredDialog = new Microsoft.Win32.TaskScheduler.TriggerEditDialog();
            Main.LogMessage("ReportConfig::MainWindow:MnuItmLan_OnChecked:TriggerDialog with the UI-Langauge (" + language + ") has been created."); 
        }

        /// <summary>
        /// Open window to change mail server.
        /// </summary>
        private void OnChangeMailServer()
        {
            Messenger.Default.Send(new ChangeMailServerArgs());
        }

        /// <summary>
        /// Show about form
        /// </summary>
        private void OnAbout()
        {
            // The about window gets its three version strings from ProductInfo through the
            // message; this handler opens nothing itself.
            Messenger.Default.Send(new AboutArgs {ReportingConfigVersion = ProductInfo.ReportingConfigVersion, ReportingEngineVersion = ProductInfo.ReportingEngineVersion, ReportingServicesVersion = ProductInfo.ReportingServicesVersion});
        }

        public bool IsConfigOrAdmin
        {
            // Relies on the order of ExecModus values: Config and any value declared after it
            // pass, anything before it fails.
            get { return ExecutionModusSpecifier.ExecModus >= ExecModus.Config; }
        }

    }
}

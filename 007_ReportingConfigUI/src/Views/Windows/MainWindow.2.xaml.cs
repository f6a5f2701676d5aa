/*
 * The main window's code-behind sets up the language menu, title and view-model work events, then
 * registers a messenger handler for each request message it answers. Every one of these handlers
 * opens a modal child window owned by this window. The credentials request is answered only while
 * this window is active, because that handler is registered on activation and removed on
 * deactivation. Picking a language switches the UI culture, broadcasts the change, saves it to the
 * config file and rebuilds TredDialog. Closing runs ViewModelLocator.Cleanup, and OnClosed then
 * removes every messenger registration held by this window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Gurock.SmartInspect;
using GalaSoft.MvvmLight.Messaging;
using Infralution.Localization.Wpf;
using Microsoft.Win32.TaskScheduler;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels;
using ReportingConfig.UI.ViewModels.Windows;

namespace ReportingConfig.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : BaseWindow
    {
        public MainWindow()
        {
            SiAuto.Main.LogMessage("ReportConfig::MainWindow:Constructor");

            // InitializeComponent must run first, because MnuItmLan and the DataContext used below
            // exist only after the XAML has loaded.
            this.InitializeComponent();

            System.Windows.Forms.Application.EnableVisualStyles();

            #region Initializiation of Languages

            // Checks each language menu item whose Tag equals the current UI culture name. For
            // example, with culture "de-DE" only an item tagged with the string "de-DE" is
            // checked. Items without a Tag are skipped, and if no tag matches, nothing is checked.
            // Cast<MenuItem> throws if the menu holds anything other than MenuItems.
            string DefaultLanguage = CultureManager.UICulture.Name;
            SiAuto.Main.LogString(Level.Verbose, "ReportConfig::MainWindow::Constructor:DefaultLanguage",
                                                           DefaultLanguage);
            foreach (
                MenuItem item in
                    MnuItmLan.Items.Cast<MenuItem>().Where(item => item.Tag != null && item.Tag.Equals(DefaultLanguage)))
            {
                item.IsChecked = true;
            }

            #endregion

            // Produces a title of the form "<localized title> (<mode text>)".
            Title = RcLocalization.MainWindow_Title + " (" + ExecutionModusSpecifier.GetModusText() + ")";

            Closing += (s, e) => ViewModelLocator.Cleanup();
            
            // The DataContext must already be a MainWindowViewModel. A different type makes the
            // cast throw, and a null makes the two event subscriptions below throw.
            this.ViewModel = (MainWindowViewModel)this.DataContext;

            this.ViewModel.WorkStarted += WorkStarted;
            this.ViewModel.WorkEnded += WorkEnded;

            #region Setup of callback methods for MVMM MessengerArgs

            // Every registration uses this window as recipient, so the single Unregister(this) in
            // OnClosed removes all of them at once.
            Messenger.Default.Register<ReportConfigEditArgs>(this, OnEditReportConfig);
            Messenger.Default.Register<NewReportConfigAddArgs>(this, OnAddNewReportConfig);

            Messenger.Default.Register<NewCallerFilterAddArgs>(this, OnNewCallerFilterAdd);

            Messenger.Default.Register<NewCustomFilterAddArgs>(this, OnNewCustomFilterAdd);
            Messenger.Default.Register<CustomFilterEditArgs>(this, OnCustomFilterEdit);

            Messenger.Default.Register<NewProjectFilterAddArgs>(this, OnNewProjectFilterAdd);

            Messenger.Default.Register<QueueNumbersEditArgs>(this, OnQueueNumbersEdit);
            Messenger.Default.Register<CustomFilterFieldsEditArgs>(this, OnCustomFilterFieldsEdit);

            Messenger.Default.Register<ConfigureConnectionArgs>(this, OnConfigureConnection);
            Messenger.Default.Register<ShowReportGenerationArgs>(this, ShowReportGeneration);
            Messenger.Default.Register<HistoricalReportsArgs>(this, OnHistoricalReports);
            Messenger.Default.Register<ConfigureColumnsArgs>(this, OnConfigureColumns);
            Messenger.Default.Register<ExecuteTaskWithNewData>(this, OnExecuteTaskWithNewData);
            Messenger.Default.Register<AboutArgs>(this, OnAbout);
            Messenger.Default.Register<ChangeDBConnectionArgs>(this, OnChangeDBConnection);
            Messenger.Default.Register<ChangeMailServerArgs>(this, OnChangeMailServer);
            #endregion
        }

        private void OnChangeMailServer(ChangeMailServerArgs obj)
        {
            // ShowDialog blocks until the dialog closes. Setting Owner keeps the dialog above this
            // window.
            new MailServerView(this){Owner = this}.ShowDialog();
        }

        private void OnChangeDBConnection(ChangeDBConnectionArgs obj)
        {
           new DbConnectionView(this){Owner = this}.ShowDialog();
        }

        #region OnActivated / OnDeactivated / OnClosed

        protected override void OnActivated(EventArgs e)
        {
            // Registered here and removed in OnDeactivated, so credential requests are handled
            // only while this window is active. They are not handled while one of the modal
            // dialogs it owns has focus.
            Messenger.Default.Register<AskForNorderiaUserCredentialsArgs>(this, AskForNorderiaUserCredentials);
            base.OnActivated(e);
        }

        protected override void OnDeactivated(EventArgs e)
        {
            Messenger.Default.Unregister<AskForNorderiaUserCredentialsArgs>(this);
            base.OnDeactivated(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            // Removes all messenger registrations for this window, including the constructor's, so
            // a closed window no longer receives messages.
            Messenger.Default.Unregister(this);
            base.OnClosed(e);
        }

        #endregion

        private void AskForNorderiaUserCredentials(AskForNorderiaUserCredentialsArgs args)
        {
            // The message itself is handed to the credentials view.
            new NorderiaCredentialsView(args) { Owner = this }.ShowDialog();
        }

        private void OnAbout(AboutArgs applicationArgs)
        {
            var aboutView = new AboutView();
            aboutView.Owner = this;

            aboutView.LblCopyright.Content = string.Format(RcLocalization.About_Copyright,
                                                           applicationArgs.ReportingEngineVersion,
                                                           applicationArgs.Version,
                                                           applicationArgs.ReportingGeneratorVersion,
                                                           ExecutionModusSpecifier.GetModusText(),
                                                           ExecutionModusSpecifier.GetModusTextExtended(),
                                                           DateTime.Now.Year);
            // When ReportingServicesVersion is null, the literal placeholders "[PRODUCT_VERSION]"
            // and "[FILE_VERSION]" are shown instead of the product and file versions.
            aboutView.LblHeader.Content = string.Format(RcLocalization.About_Product_Header,
                                                         applicationArgs.ReportingServicesVersion != null
                                                             ? applicationArgs.ReportingServicesVersion.ProductVersion
                                                             : "[PRODUCT_VERSION]",
                                                         applicationArgs.ReportingServicesVersion != null
                                                             ? applicationArgs.ReportingServicesVersion.FileVersion
                                                             : "[FILE_VERSION]");
            aboutView.ShowDialog();
        }

        private void OnExecuteTaskWithNewData(ExecuteTaskWithNewData args)
        {
            // The task execution settings window is built without the message, so any data in it
            // doesn't reach the window this way.
            var window = new TaskExecSettingView(){Owner = this};
            window.ShowDialog();
        }

        private void OnConfigureColumns(ConfigureColumnsArgs args)
        {
            var view = new ReportColumnsView();
            view.Owner = this;
            SiAuto.Main.LogMessage("Show ReportColumnsView window.");
            view.ShowDialog();
        }

        private void OnHistoricalReports(HistoricalReportsArgs args)
        {
            var view = new HistoricalReportsView();
            view.Owner = this;
            SiAuto.Main.LogMessage("Show HistoricalReportsView window.");
            view.ShowDialog();
        }

        private void ShowReportGeneration(ShowReportGenerationArgs args)
        {
            var view = new ReportGenerationView();
            view.Owner = this;
            SiAuto.Main.LogMessage("Show ReportGenerationView window.");
            view.ShowDialog();
        }

        private void OnConfigureConnection(ConfigureConnectionArgs args)
        {
            var view = new ConnectionConfigView();
            view.Owner = this;
            SiAuto.Main.LogMessage("Show ConnectionConfigView window.");
            view.ShowDialog();
        }

        private void OnNewProjectFilterAdd(NewProjectFilterAddArgs args)
        {
            var view = new ProjectFilterView();
            view.Owner = this;
            SiAuto.Main.LogMessage("Show ProjectFilterView window.");
            view.ShowDialog();
        }

        private void OnNewCallerFilterAdd(NewCallerFilterAddArgs args)
        {
            var view = new CallerFilterView();
            view.Owner = this;
            SiAuto.Main.LogMessage("Show CallerFilterView window.");
            view.ShowDialog();
        }

        private void OnNewCustomFilterAdd(NewCustomFilterAddArgs args)
        {
            var view = new CustomFilterView();
            view.Owner = this;
            SiAuto.Main.LogMessage("Show CustomFilterView window.");
            view.ShowDialog();
        }

        private void OnCustomFilterEdit(CustomFilterEditArgs args)
        {
            // Unlike the add handler, edit passes its message into the CustomFilterView
            // constructor.
            var view = new CustomFilterView(args);
            view.Owner = this;
            SiAuto.Main.LogMessage("Show CustomFilterView window.");
            view.ShowDialog();
        }

        private void OnQueueNumbersEdit(QueueNumbersEditArgs args)
        {
            var view = new QueueNumberListView();
            view.Owner = this;
            SiAuto.Main.LogMessage("Show QueueNumberListView window.");
            view.ShowDialog();
        }

        private void OnCustomFilterFieldsEdit(CustomFilterFieldsEditArgs args)
        {
            var view = new CustomFilterFieldListView();
            view.Owner = this;
            SiAuto.Main.LogMessage("Show CustomFilterFieldListView window.");
            view.ShowDialog();
        }

        private void OnEditReportConfig(ReportConfigEditArgs args)
        {
            // Edit and add both build ReportConfigView the same way, without their message.
            var view = new ReportConfigView();
            view.Owner = this;
            SiAuto.Main.LogMessage("Show ReportConfigView window.");
            view.ShowDialog();
        }

        private void OnAddNewReportConfig(NewReportConfigAddArgs args)
        {
            var view = new ReportConfigView();
            view.Owner = this;
            SiAuto.Main.LogMessage("Show ReportConfigView window.");
            view.ShowDialog();
        }

        /// <summary>
        /// Makes the tagged language items behave like radio buttons. First every other tagged item
        /// is unchecked. The handler then stops if the sender itself isn't checked, which covers
        /// the unchecks it just caused. It continues only for a real selection.
        /// </summary>
        private void MnuItmLan_OnChecked(object sender, RoutedEventArgs e)
        {
            MenuItem selectedItem = (MenuItem)sender;
            SiAuto.Main.LogObject(Level.Verbose, "ReportConfig::MainWindow::MnuItmLan_OnChecked:Selected item",
                                  selectedItem);

            foreach (MenuItem otherItem in MnuItmLan.Items.Cast<MenuItem>().Where(item => item.Tag != null && !item.Equals(selectedItem)))
            {
                otherItem.IsChecked = false;
            }

            // Returns early when the sender has been unchecked. Otherwise the culture, config and
            // dialog updates below would run again.
            if (!selectedItem.IsChecked)
                return;

            // The Tag must be a valid culture name. GetCultureInfo throws CultureNotFoundException
            // for an unknown name.
            string language = selectedItem.Tag.ToString();
            SiAuto.Main.LogMessage("ReportConfig::MainWindow::MnuItmLan_OnChecked:Changing language to {0}", new object[] { language });
            // The culture is set before the broadcast, so receivers reading
            // CultureManager.UICulture already see the new value.
            CultureManager.UICulture = System.Globalization.CultureInfo.GetCultureInfo(language);

            Messenger.Default.Send(new CulturInfoChangedArgs
                                       {
                                           NewCulture = CultureManager.UICulture
                                       });

            // Saves the choice under the "Culture" key so it outlasts this session.
            Configurator.UpdateConfigFile("Culture", language);

            SiAuto.Main.LogMessage("ReportConfig::MainWindow::MnuItmLan_OnChecked:Creating a new TriggerDialog with the new UI-Langauge (" + language + ")...");
            // Recreated after the culture switch so it is built with the new UI language, as the
            // log messages around it state.
            TredDialog = new TriggerEditDialog();            
            SiAuto.Main.LogMessage("ReportConfig::MainWindow::MnuItmLan_OnChecked:TriggerDialog with the UI-Langauge (" + language + ") has been created.");
        }

        #region Top-Menus On_Click

        private void MenuItemExit_OnClick(object sender, RoutedEventArgs e)
        {
            // Close raises Closing, which runs ViewModelLocator.Cleanup, and then OnClosed, which
            // unregisters messages.
            this.Close();
        }

        #endregion

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // Same path as the Exit menu item.
            this.Close();
        }

        /// <summary>
        /// Startup work is done in the constructor, so nothing happens on load.
        /// </summary>
        private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
        }
    }
}

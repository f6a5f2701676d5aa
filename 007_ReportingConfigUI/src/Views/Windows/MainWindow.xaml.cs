/*
 * Runs the main application window. The constructor builds the title from the localized text and
 * the execution mode, takes its view model from the XAML DataContext, and registers one messenger
 * handler per request type. Nearly every handler builds a specific dialog, makes this window its
 * owner and shows it modally, so the call blocks until the dialog closes. Language-change messages
 * only update the check marks on the language menu. The locator is cleaned up when the window
 * starts closing, and the messenger registrations are removed in OnClosed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32.TaskScheduler;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels;
using ReportingConfig.UI.ViewModels.AssignmentVms;
using ReportingConfig.UI.ViewModels.ConsumerVms;
using ReportingConfig.UI.ViewModels.FilterVms;
using ReportingConfig.UI.ViewModels.ReportVms;
using ReportingConfig.UI.ViewModels.Windows;
using ReportingConfig.UI.Views.Windows;
using ReportingConfig.UI.Views.UserControls;
using ReportingConfig.UI.ViewModels.DataProtectionVms;
using System.Windows.Controls.Primitives;
using WpfComponentsvaldaNo.AutoComplete;
using ReportingConfig.UI.ViewModels.ViewModelHelpers;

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

            InitializeComponent();

            // Turns on visual styles for Windows Forms controls hosted in this WPF application.
            System.Windows.Forms.Application.EnableVisualStyles();

            // For example, a localized title of "Reporting" and a mode text of "Test" give
            // "Reporting (Test)".
            Title = RcLocalization.MainWindow_Title + " (" + ExecutionModusSpecifier.GetModusText() + ")";

            // Cleanup runs on Closing, before OnClosed unregisters the messenger handlers, so the
            // locator is cleaned up while this window is still registered.
            Closing += (s, e) => ViewModelLocator.Cleanup();
            // The cast expects the XAML DataContext to be a MainWindowViewModel; any other type
            // throws InvalidCastException here. A null DataContext leaves ViewModel null, so the
            // next line's subscription fails.
            ViewModel = (MainWindowViewModel)DataContext;

            ViewModel.WorkStarted += WorkStarted;
            ViewModel.WorkEnded += WorkEnded;

            // Each registration ties one message type to one handler with this window as
            // recipient, which lets OnClosed remove them all with a single Unregister call.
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
            Messenger.Default.Register<ChangeMailServerArgs>(this, OnChangeMailServer);
            Messenger.Default.Register<CulturInfoChangedArgs>(this, OnLanguageChanged);

            SiAuto.Main.LogMessage($"ReportConfig::MainWindow:Constructor:Creating a new TriggerDialog with the new UI-Langauge ({Language})...");
            // The log lines around this record the window's Language at the moment the trigger
            // dialog is created.
            TredDialog = new TriggerEditDialog();
            SiAuto.Main.LogMessage($"ReportConfig::MainWindow:Constructor:TriggerDialog with the UI-Langauge ({Language}) has been created.");
        }


        private void OnLanguageChanged(CulturInfoChangedArgs obj)
        {
            // Culture names are compared exactly, so only en-GB and de-DE check a menu item; any
            // other culture, such as en-US, leaves both items unchecked.
            MnuItmLanguageEnglish.IsChecked = obj.Culture.Name.Equals("en-GB");
            MnuItmLanguageGerman.IsChecked = obj.Culture.Name.Equals("de-DE");
        }

        private void OnChangeMailServer(ChangeMailServerArgs obj)
        {
            // Unlike the other dialogs, this one also receives the main window through its
            // constructor, in addition to being its owner.
            var view = new MailServerView(this) { Owner = this };
            view.ShowDialog();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Removes every messenger registration made for this window, so messages sent after
            // closing no longer reach its handlers.
            Messenger.Default.Unregister(this);
            base.OnClosed(e);
        }

        private void OnAbout(AboutArgs applicationArgs)
        {
            var view = new AboutView(); 
            view.Owner = this;
            view.LblCopyright.Content = string.Format(RcLocalization.About_Copyright, applicationArgs.ReportingConfigVersion, applicationArgs.ReportingEngineVersion, applicationArgs.ReportingServicesVersion, ExecutionModusSpecifier.GetModusText(), ExecutionModusSpecifier.GetModusTextExtended(), DateTime.Now.Year);
            view.LblHeader.Content = string.Format(RcLocalization.About_Product_Header, applicationArgs.ReportingConfigVersion);
            view.ShowDialog();
        }

        public void Connect(int connectionId, object target)
        {
        }

        /// <summary>
        /// The message contents are not read; the settings dialog opens the same way for every
        /// message.
        /// </summary>
        private void OnExecuteTaskWithNewData(ExecuteTaskWithNewData args)
        {
            var view = new TaskExecSettingView();
            view.Owner = this;
            view.ShowDialog();
        }

        private void OnConfigureColumns(ConfigureColumnsArgs args)
        {
            var view = new ReportColumnsView();
            view.Owner = this;
            SiAuto.Main.LogMessage("ReportConfig::MainWindow:Show ReportColumnsView window");
            view.ShowDialog();
        }

        private void OnHistoricalReports(HistoricalReportsArgs args)
        {
            var view = new HistoricalReportsView();
            view.Owner = this;
            SiAuto.Main.LogMessage("ReportConfig::MainWindow:Show HistoricalReportsView window");
            view.ShowDialog();
        }

        private void ShowReportGeneration(ShowReportGenerationArgs args)
        {
            var view = new ReportGenerationView();
            view.Owner = this;
            SiAuto.Main.LogMessage("ReportConfig::MainWindow:Show ReportGenerationView window");
            view.ShowDialog();
        }

        private void OnConfigureConnection(ConfigureConnectionArgs args)
        {
            var view = new ConnectionConfigView();
            view.Owner = this;
            SiAuto.Main.LogMessage("ReportConfig::MainWindow:Show ConnectionConfigView window");
            view.ShowDialog();
        }

        private void OnNewProjectFilterAdd(NewProjectFilterAddArgs args)
        {
            var view = new ProjectFilterView();
            view.Owner = this;
            SiAuto.Main.LogMessage("ReportConfig::MainWindow:Show ProjectFilterView window");
            view.ShowDialog();
        }
        private void OnNewCallerFilterAdd(NewCallerFilterAddArgs args)
        {
            var view = new CallerFilterView();
            view.Owner = this;
            SiAuto.Main.LogMessage("ReportConfig::MainWindow:Show CallerFilterView window");
            view.ShowDialog();
        }

        private void OnNewCustomFilterAdd(NewCustomFilterAddArgs args)
        {
            var view = new CustomFilterView();
            view.Owner = this;
            SiAuto.Main.LogMessage("ReportConfig::MainWindow:Show CustomFilterView window");
            view.ShowDialog();
        }

        /// <summary>
        /// This is the only handler here that passes its message to the dialog, which separates it
        /// from the add case, where the parameterless constructor is used.
        /// </summary>
        private void OnCustomFilterEdit(CustomFilterEditArgs args)
        {
            var view = new CustomFilterView(args);
            view.Owner = this;
            SiAuto.Main.LogMessage("ReportConfig::MainWindow:Show CustomFilterView window");
            view.ShowDialog();
        }

        private void OnQueueNumbersEdit(QueueNumbersEditArgs args)
        {
            var view = new QueueNumberListView();
            view.Owner = this;
            SiAuto.Main.LogMessage("ReportConfig::MainWindow:Show QueueNumberListView window");
            view.ShowDialog();
        }

        private void OnCustomFilterFieldsEdit(CustomFilterFieldsEditArgs args)
        {
            var view = new CustomFilterFieldListView();
            view.Owner = this;
            SiAuto.Main.LogMessage("ReportConfig::MainWindow:Show CustomFilterFieldListView window");
            view.ShowDialog();
        }

        /// <summary>
        /// Edit and add open the same ReportConfigView without passing the message, so its
        /// constructor cannot tell the two cases apart.
        /// </summary>
        private void OnEditReportConfig(ReportConfigEditArgs args)
        {
            var view = new ReportConfigView();
            view.Owner = this;
            SiAuto.Main.LogMessage("ReportConfig::MainWindow:Show ReportConfigView window");
            view.ShowDialog();
        }

        private void OnAddNewReportConfig(NewReportConfigAddArgs args)
        {
            var view = new ReportConfigView();
            view.Owner = this;
            SiAuto.Main.LogMessage("ReportConfig::MainWindow:Show ReportConfigView window");
            view.ShowDialog();
        }

        private void MenuItemExit_OnClick(object sender, RoutedEventArgs e)
        {
            // Goes through the normal close path, so Closing runs the locator cleanup and OnClosed
            // unregisters the messages.
            Close();
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // Uses the same close path as the Exit menu item.
            Close();
        }

        private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
        }

    }
}

/*
 * Drives the database login window through its view model and messenger traffic. Messages handle
 * the main parts of its life: a success message opens or notifies the main window, a wrong-login
 * message clears the password, and a request for basic configuration hides this window and opens a
 * modal setup dialog. Other messages carry a progress percentage or show and hide the window.
 * While it is open, the window listens to its view model's WorkStarted and WorkEnded events. On
 * closing, it removes those handlers and its messenger registrations.
 */
using Gurock.SmartInspect;
using ReportingConfig.UI.Enums;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.ViewModels.Windows;
using static Gurock.SmartInspect.SiAuto;

namespace ReportingConfig.UI.Views.Windows
{
    #region

    using System;
    using System.ComponentModel;
    using System.Windows;

    using GalaSoft.MvvmLight.Messaging;

    using ReportingConfig.ModelsAndContracts;
    using ReportingConfig.ModelsAndContracts.ModelsDto;
    using ReportingConfig.UI.MessengerArgs;
    using System.Windows.Controls;

    #endregion

    /// <summary>
    /// Interaction logic for DbConnectionView.xaml
    /// </summary>
    public partial class DbConnectionView : BaseWindow
    {
        #region Static Fields

        /// <summary>
        /// Static, so it is shared by every instance. Once it is set, either by the parent
        /// constructor or by the first successful connection, later successes notify the existing
        /// main window instead of creating another one.
        /// </summary>
        private static MainWindow MainWindow;

        #endregion

        #region Constructors and Destructors

        public DbConnectionView()
        {
            Main.LogMessage("ReportConfig::DbConnectionView:Constructor");
            this.InitializeComponent();

            Messenger.Default.Register<MainWindowShowArgs>(this, this.OnMainWindowShow);
            Messenger.Default.Register<WrongLogInDataArgs>(this, this.OnWrongLogInData);
            Messenger.Default.Register<AskForDbBasicConfiguration>(this, this.OnAskForDbBasicConfiguration);
            Messenger.Default.Register<StringQueryDto>(this, this.OnStringQuery);

            Messenger.Default.Register<HideDbConnectionViewArgs>(this, (this.HideWindow));
            Messenger.Default.Register<ShowDbConnectionViewArgs>(this, (this.ShowWindow));


            // Assumes InitializeComponent has left a DbConnectionViewModel in DataContext. A null
            // DataContext makes the next line throw a NullReferenceException, and any other type
            // makes this cast throw.
            ViewModel = (DbConnectionViewModel) this.DataContext;
            ViewModel.WorkStarted += this.WorkStarted;
            ViewModel.WorkEnded += this.WorkEnded;

            this.TxtBoxServerName.Focus();
        }

        /// <summary>
        /// Runs the parameterless constructor first, so all registrations exist before the parent
        /// is stored as the shared main window.
        /// </summary>
        public DbConnectionView(MainWindow parent)
        : this()
        {
            Main.LogObject(Level.Message, "ReportConfig::DbConnectionView:Constructor",parent);
            MainWindow = parent;
        }

        #endregion

        #region Methods

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnStringQuery(StringQueryDto obj)
        {
            Main.LogObject(Level.Message, "ReportConfig::DbConnectionView:OnStringQuery", obj);
            // Invoke marshals the label update onto the UI thread and blocks the caller until it
            // is done, since the message may come from a worker thread. For example, a ReturnValue
            // of 40 shows the localized info text followed by "(40%)".
            App.Current.Dispatcher.Invoke(new Action(() => { lblDbInstallationProgress.Content = $"{ModelsAndContracts.Properties.RcLocalization.DbConnection_Label_Info} ({obj.ReturnValue}%)";}));
        }

        private void OnAskForDbBasicConfiguration(AskForDbBasicConfiguration obj)
        {
            Main.LogObject(Level.Message, "ReportConfig::DbConnectionView:OnAskForDbBasicConfiguration", obj);
            // The hide request goes through the messenger, and this window's own HideWindow
            // handler receives it. ShowDialog then blocks until the setup dialog closes, and this
            // window stays hidden unless a ShowDbConnectionViewArgs message arrives.
            Messenger.Default.Send(new HideDbConnectionViewArgs());
            FirstConfigDialogView firstConfigDialogView = new FirstConfigDialogView { Owner = this };
            firstConfigDialogView.ShowDialog();
        }

        private void OnWrongLogInData(WrongLogInDataArgs obj)
        {
            Main.LogObject(Level.Message, "ReportConfig::DbConnectionView:OnWrongLogInData", obj);
            this.TxtPassword.Clear();
        }

        private void OnMainWindowShow(MainWindowShowArgs obj)
        {
            Main.LogObject(Level.Message, "ReportConfig::DbConnectionView:OnMainWindowShow", obj);
            // A null field means no main window is known yet, so one is created and shown.
            // Otherwise the existing main window is told that the connection changed. In both
            // cases this login window then closes.
            if (MainWindow == null)
            {
                MainWindow = new MainWindow();
                MainWindow.Show();
            }
            else
            {
                Messenger.Default.Send(new DbConnectionChangedArgs());
            }

            this.Close();
        }

        private void CmbAuthenticationMode_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Named elements are still null while the XAML is loading, so a SelectionChanged
            // raised during InitializeComponent would otherwise throw.
            if (this.TxtUsername == null) return;

            var item = e.AddedItems[0] as AuthenticationType;

            if ((item != null) && item.Code == AuthenticationCode.SQL){

                this.TxtUsername.Text = string.Empty;
                this.TxtPassword.PasswordPlainText = string.Empty;

            }
            else
            {
                var userDomainName = Environment.UserDomainName;
                var userName = Environment.UserName;

                this.TxtUsername.Text = userDomainName + "\\" + userName;
                this.TxtPassword.PasswordPlainText = string.Empty;
            }

        }

        protected override void OnClosing(CancelEventArgs e)
        {
            Main.LogObject(Level.Message, "ReportConfig::DbConnectionView:OnClosing", e);
            // The view-model handlers are removed before base.OnClosing raises Closing. The
            // messenger registrations are dropped only afterwards, and only if no Closing handler
            // set Cancel, so a cancelled close keeps the window receiving messages.
            ViewModel = (DbConnectionViewModel)this.DataContext;
            ViewModel.WorkStarted -= this.WorkStarted;
            ViewModel.WorkEnded -= this.WorkEnded;
            base.OnClosing(e);
            if (!e.Cancel)
            {
                Messenger.Default.Unregister(this);
            }
        }

        private void ShowWindow(ShowDbConnectionViewArgs obj)
        {
            Main.LogObject(Level.Message, "ReportConfig::DbConnectionView:ShowWindow", obj);
            this.Show();
        }

        private void HideWindow(HideDbConnectionViewArgs obj)
        {
            Main.LogObject(Level.Message, "ReportConfig::DbConnectionView:HideWindow", obj);
            this.Hide();
        }

        #endregion
    }
}

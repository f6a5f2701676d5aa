/*
 * Collects the server name, authentication type, user name and password for the reporting
 * database. On connect, it builds two Entity Framework connection strings, one for the server and
 * one for the ReportConfig catalog, and checks the login on a background task. Negative status
 * codes become typed exceptions, which the UI-thread continuation turns into messenger messages or
 * an error box. An InstallDbArgs message starts a BackgroundWorker that creates the login, polls
 * installation progress and then runs the connect command again. The install path reuses
 * masterConnectionString and configConnectionString, which only OnConnect assigns, so a connect
 * attempt must have built them first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.Exceptions;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Communication;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.CustomProperties;
using ReportingConfig.UI.Enums;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.NorderiaHandling;

namespace ReportingConfig.UI.ViewModels.Windows
{
    /// <summary>
    /// Validity flags, connection state and install progress are exposed for binding, and results
    /// are reported to other views through the default Messenger.
    /// </summary>
    public class DbConnectionViewModel : WpfComponentsvaldaNo.ProgressDialog.ViewModelBasevaldaNo
    {

        public const string PasswordSecuredPropertyName = "PasswordSecured";

        public const string UsernamePropertyName = "Username";

        public const string SelectedAuthTypePropertyName = "SelectedAuthType";

        public const string ServerNamePropertyName = "ServerName";

        public const string SavePasswordPropertyName = "SavePassword";

        /// <summary>
        /// Handles the login check, connection-string switch, login creation and
        /// installation-status polling.
        /// </summary>
        private readonly IReportConfigRepository reportConfigRepository;
        /// <summary>
        /// Kept as a SecureString; OnConnect is the only place that turns it into plain text.
        /// </summary>
        private SecureString passwordSecured;

        private string username;

        private string serverName;

        private AuthenticationType selectedAuthType;

        private bool savePassword;

        /// <summary>
        /// Has no initial catalog, so it connects to the server itself; OnConnect builds it and
        /// OnInstallDb passes it to CreateLogin.
        /// </summary>
        private string masterConnectionString;

        /// <summary>
        /// Same as the master string plus "initial catalog=ReportConfig"; OnConnect and OnInstallDb
        /// both set it on the repository.
        /// </summary>
        private string configConnectionString;

        /// <summary>
        /// A new worker is created for each InstallDbArgs message, and OnInstallDb reports progress
        /// through this field.
        /// </summary>
        private BackgroundWorker worker;

        /// <summary>
        /// Lookup order is the config key "DbServer", then the registry value "SQLServer", then the
        /// local SQLExpress instance. For example, an empty config and an empty registry give
        /// (local)\SQLExpress.
        /// </summary>
        private string GetDbServerName()
        {
            string dbServer = Configurator.Get("DbServer", "");
            if (string.IsNullOrEmpty(dbServer))
            {
                dbServer = RegistryManager.Get("SQLServer");
            }

            if (string.IsNullOrEmpty(dbServer))
            {
                dbServer = @"(local)\SQLExpress";
            }

            return dbServer;
        }

        private string GetUsername()
        {
            // Returns an empty string when the key is absent; used only when the default type is
            // not Windows authentication.
            return Configurator.Get("DbUsername", string.Empty);
        }

        /// <summary>
        /// Windows authentication comes first, so the constructor's FirstOrDefault selects it by
        /// default.
        /// </summary>
        private readonly ObservableCollection<AuthenticationType> authTypes = new ObservableCollection<AuthenticationType>
                                                                  {
                                                                      new AuthenticationType(RcLocalization.DbConnection_AuthType_WindowsAuth, AuthenticationCode.WINDOWS_AUTHENTICATION),
                                                                      new AuthenticationType(RcLocalization.DbConnection_AuthType_SqlServerAuth, AuthenticationCode.SQL_SERVER_AUTHENTICATION)
                                                                  };
        public DbConnectionViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
            IsValidList = new ListProperty<bool>();
            IsValidList.CollectionChanged += IsValidList_CollectionChanged;
            SelectedAuthType = AuthTypes.FirstOrDefault();
            ServerName = GetDbServerName();
            Username = (SelectedAuthType != null) && SelectedAuthType.Code == AuthenticationCode.WINDOWS_AUTHENTICATION
                           ? Environment.UserDomainName + @"\" + Environment.UserName
                           : GetUsername();

            // Lets the first-run dialog start the database installation through this instance.
            Messenger.Default.Register<InstallDbArgs>(this, OnInstallDBCommand);
        }

        /// <summary>
        /// Any add, remove or replace in the flag list re-notifies IsConnectable, so bound controls
        /// re-evaluate.
        /// </summary>
        private void IsValidList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(IsConnectablePropertyName);
        }

        /// <summary>
        /// Each entry is one input's validity flag. IsValid is true only when every flag is true,
        /// and it is also true for an empty list.
        /// </summary>
        public ListProperty<bool> IsValidList { get; private set; }

        public bool IsValid
        {
            get { return IsValidList.All(e => e); }
        }

        public const string IsConnectablePropertyName = "IsConnectable";

        /// <summary>
        /// Has no field of its own; change notifications come from IsValidList changes and the
        /// ServerName setter.
        /// </summary>
        public bool IsConnectable
        {
            get { return IsValid; }
        }

        public string Version
        {
            get { return @"v" + ProductInfo.ReportingConfigVersion; }
        }

        public SecureString PasswordSecured
        {
            get
            {
                return passwordSecured;
            }

            set
            {
                // SecureString has no value equality, so only assigning a different instance
                // raises notifications.
                if (passwordSecured == value)
                {
                    return;
                }

                RaisePropertyChanging(PasswordSecuredPropertyName);
                passwordSecured = value;
                RaisePropertyChanged(PasswordSecuredPropertyName);
            }
        }

        public ObservableCollection<AuthenticationType> AuthTypes
        {
            get
            {
                return authTypes;
            }
        }

        public string Username
        {
            get
            {
                return username;
            }

            set
            {
                if (username == value)
                {
                    return;
                }

                RaisePropertyChanging(UsernamePropertyName);
                username = value;
                RaisePropertyChanged(UsernamePropertyName);
            }
        }

        public string ServerName
        {
            get
            {
                return serverName;
            }

            set
            {
                if (serverName == value)
                {
                    return;
                }

                RaisePropertyChanging(ServerNamePropertyName);
                serverName = value;
                // IsConnectable is raised here as well, although its value depends only on
                // IsValidList.
                RaisePropertyChanged(IsConnectablePropertyName);
                RaisePropertyChanged(ServerNamePropertyName);
            }
        }

        /// <summary>
        /// Changing the type does not update Username; only the constructor picks the user name
        /// from the type.
        /// </summary>
        public AuthenticationType SelectedAuthType
        {
            get
            {
                return selectedAuthType;
            }

            set
            {
                if (selectedAuthType == value)
                {
                    return;
                }

                RaisePropertyChanging(SelectedAuthTypePropertyName);
                selectedAuthType = value;
                RaisePropertyChanged(SelectedAuthTypePropertyName);
            }
        }

        public bool SavePassword
        {
            get
            {
                return savePassword;
            }

            set
            {
                if (savePassword == value)
                {
                    return;
                }

                RaisePropertyChanging(SavePasswordPropertyName);
                savePassword = value;
                RaisePropertyChanged(SavePasswordPropertyName);
            }
        }

        private RelayCommand connectCommand;
        public RelayCommand ConnectCommand
        {
            get
            {
                // Created lazily on first access and cached.
                return connectCommand ?? (connectCommand = new RelayCommand(OnConnectCommand));
            }
        }

        /// <summary>
        /// Runs on a thread-pool task started by OnConnectCommand. Every failure is thrown, so the
        /// continuation can read it from the task's Exception.
        /// </summary>
        private void OnConnect()
        {
            SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnConnect");

            ExecutionModusSpecifier.SpecifySever();

            // Windows authentication needs no secret, so the logged form equals the real one.
            var authentificationString = @"integrated security=True";
            var loggedAuthentificationString = authentificationString;
            if (SelectedAuthType.Code == AuthenticationCode.SQL_SERVER_AUTHENTICATION)
            {
                // NetworkCredential is used only to unwrap the SecureString into a plain string.
                var password = new NetworkCredential(string.Empty, PasswordSecured).Password;
                // Doubling keeps a quote inside the password from ending the quoted value, e.g.
                // a'b is written as password='a''b'.
                password = password.Replace("'", "''"); // replace single quote with double single quote i.e "'" -> "''"
                authentificationString = "user id=" + Username + ";password='" + password + "'";
                // Masked form used only for logging.
                loggedAuthentificationString = "user id=" + Username + ";password='***'";
            }
            masterConnectionString = @"metadata=res://*/DbModel2005.ReportConfigModel2005.csdl|res://*/DbModel2005.ReportConfigModel2005.ssdl|res://*/DbModel2005.ReportConfigModel2005.msl;provider=System.Data.SqlClient;provider connection string=""data source=" + ServerName + ";" + authentificationString + ";MultipleActiveResultSets=True;App=" + System.Windows.Forms.Application.ProductName + @"""";
            // Swaps the real authentication part for the masked one before logging, so the
            // password never reaches the log.
            SiAuto.Main.LogString("ReportConfig::DbConnectionViewModel:OnConnect:MasterConnectionString", masterConnectionString.Replace(authentificationString, loggedAuthentificationString));
            configConnectionString = @"metadata=res://*/DbModel2005.ReportConfigModel2005.csdl|res://*/DbModel2005.ReportConfigModel2005.ssdl|res://*/DbModel2005.ReportConfigModel2005.msl;provider=System.Data.SqlClient;provider connection string=""data source=" + ServerName + ";initial catalog=ReportConfig;" + authentificationString + ";MultipleActiveResultSets=True;App=" + System.Windows.Forms.Application.ProductName + @"""";

            // -3, -2 and -1 are mapped to typed exceptions below; any other value counts as a
            // successful login.
            var loginStauts = reportConfigRepository.CheckLogin(masterConnectionString);
            SiAuto.Main.LogInt("ReportConfig::DbConnectionViewModel:OnConnect:LoginStauts", loginStauts);

            if (loginStauts == -3)
            {
                SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnConnect:SQL Authentification is not active!");
                throw new NoSqlAuthenticationException(@"SQL Authentification is not active!");
            }

            if (loginStauts == -2)
            {
                SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnConnect:DB does not exist!");
                // OnConnectCommand matches this exact type to offer basic database configuration
                // instead of an error box.
                throw new DbDoesNotExistException(@"DB does not exist!");
            }

            if (loginStauts == -1)
            {
                SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnConnect:User " + Username + " does not have enough rights!");
                throw new UserHasNoRightsException(@"User " + Username + " does not have enough rights");
            }

            // The repository is switched to the catalog string before SpecifyModus queries it.
            reportConfigRepository.SetConnectionString(configConnectionString);
            SiAuto.Main.LogString("ReportConfig::DbConnectionViewModel:OnConnect:ConfigConnectionString", configConnectionString.Replace(authentificationString, loggedAuthentificationString));

            try
            { 
                // NOTHING throws, ADMIN writes the registry and the config file, CONFIG writes
                // only the config file, and any other mode persists nothing.
                var mode = ExecutionModusSpecifier.SpecifyModus(reportConfigRepository, configConnectionString);
                SiAuto.Main.LogString("ReportConfig::DbConnectionViewModel:OnConnect:ExecutionModus", ExecutionModusSpecifier.GetModusText());

                if (mode == ExecutionModus.NOTHING)
                {
                    // The outer exception has an empty message and the inner one carries the
                    // localized text. The continuation's loop therefore shows an empty line
                    // followed by that text.
                    throw new Exception(string.Empty, new Exception(RcLocalization.No_Access_Permission));
                }

                if (mode == ExecutionModus.ADMIN)
                {
                    var values = ReportingService.ConfigureRegistry(new Dictionary<string, string> { { "SQLServer", ServerName } });
                    SiAuto.Main.LogString(Level.Message, "ReportConfig::DbConnectionViewModel:OnConnect:Set registry keys result", values);
                }

                if (mode == ExecutionModus.ADMIN || mode == ExecutionModus.CONFIG)
                {
                    Configurator.UpdateConfigFile("DbServer", ServerName);
                }

                SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnConnect:Connection to server '" + ServerName + "' succeeded");
            }
            catch (Exception exception)
            {
                SiAuto.Main.LogException("ReportConfig::DbConnectionViewModel:OnConnect", exception);
                // Rethrown after logging so the task ends faulted and the continuation takes the
                // error path.
                throw;
            }
        }

        /// <summary>
        /// Order matters: the work-started event and the progress dialog text are set before the
        /// task starts, and the continuation raises the work-ended event first on every outcome.
        /// </summary>
        private void OnConnectCommand()
        {
            SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnConnectCommand");
            
            RaiseWorkStartedEvent();

            ProgressDialogVm.Title = RcLocalization.ProgressDialog_Title_ConnectToServer;
            ProgressDialogVm.ProgressMessage = string.Format(RcLocalization.ProgressDialog_ProgressMessage_ConnectToServer, ServerName);

            // The continuation runs whether OnConnect succeeded or threw, and Dispatcher.Invoke
            // moves the messaging and the MessageBox onto the UI thread.
            Task.Factory.StartNew(OnConnect).ContinueWith(t => Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    RaiseWorkEndedEvent();

                    if (t.Exception == null)
                    {
                        SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnConnectCommand:Show main window");
                        Messenger.Default.Send(new MainWindowShowArgs());
                        return;
                    }

                    SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnConnectCommand:Show error message");

                    // Sent for every failure, before the exception type decides the next step.
                    Messenger.Default.Send(new WrongLogInDataArgs());

                    // t.Exception is an AggregateException, and its InnerException is the
                    // exception OnConnect threw.
                    var exception = t.Exception.InnerException;
                    // Compares the exact type, so subclasses of DbDoesNotExistException would
                    // reach the message box instead.
                    if (exception.GetType() == typeof(DbDoesNotExistException))
                    {
                        Messenger.Default.Send(new AskForDbBasicConfiguration());
                        return;
                    }

                    var innerMessage = string.Empty;
                    // Concatenates the whole inner-exception chain, one message per line, into the
                    // error text.
                    while (exception != null)
                    {
                        innerMessage += exception.Message + Environment.NewLine;
                        exception = exception.InnerException;
                    }

                    MessageBox.Show(string.Format(RcLocalization.DbConnection_Connection_Error_Text, ServerName, innerMessage),
                        RcLocalization.DbConnection_Connection_Error_Caption,
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                })));
        }

        /// <summary>
        /// Sets the installing flag, wires a worker and starts it with the ZeroConfig flag as its
        /// argument. When it completes, the flag is cleared and the connect command runs again.
        /// </summary>
        private void OnInstallDBCommand(InstallDbArgs installDbArgs)
        {
            IsDbBeingInstalled = true;
            SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnInstallDBCommand:Creating background worker for installing DB");
            worker = new BackgroundWorker();
            worker.DoWork += OnInstallDb;
            // RunWorkerCompleted is also raised when OnInstallDb throws, so the reconnect is
            // attempted either way.
            worker.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs args) =>
                    {
                        IsDbBeingInstalled = false;
                        OnConnectCommand();
                    };
            // Forwards each progress value as text in a StringQueryDto. Failures are logged and do
            // not stop the worker.
            worker.ProgressChanged += (object sender, ProgressChangedEventArgs args) =>
                {
                    if (args != null && args.UserState != null)
                    {
                        try
                        {
                            var progress = args.UserState.ToString();
                            Messenger.Default.Send(new StringQueryDto { ReturnValue = progress });
                        }
                        catch (Exception exception)
                        {
                            SiAuto.Main.LogException("ReportConfig::DbConnectionViewModel:OnInstallDBCommand", exception);
                        }
                    }
                };
            // Without this, the ReportProgress call in OnInstallDb would throw
            // InvalidOperationException.
            worker.WorkerReportsProgress = true;
            SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnInstallDBCommand:Worker created");
            worker.RunWorkerAsync(installDbArgs.ZeroConfig);
            SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnInstallDBCommand:Worker started");
        }

        private void OnInstallDb(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            // The boxed ZeroConfig flag passed to RunWorkerAsync.
            var zeroConfig = (bool)doWorkEventArgs.Argument;

            SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnInstallDb:Creating valdano DB user");
            //Create the login for the config app/user
            int result = reportConfigRepository.CreateLogin(masterConnectionString);
            SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnInstallDb:Login successfully created");
            // Only -2 from CreateLogin is treated as failure; any other result continues the
            // installation.
            if (result != -2)
            {
                //Update registry key "SQLServer" if install is successful
                var values = ReportingService.ConfigureRegistry(new Dictionary<string, string> { { "ZeroConfig", Configurator.Get("ZeroConfig", "false") }, { "SQLServer", ServerName } });
                SiAuto.Main.LogString(Level.Message, "ReportConfig::DbConnectionViewModel:OnInstallDb:Set registry keys result", values);
                // Points the repository at the catalog before polling and hands the same instance
                // to the handler.
                reportConfigRepository.SetConnectionString(configConnectionString);
                NorderiaHandler.setReportConfigRepository(reportConfigRepository);

                int progress = 0;
                // Polls every two seconds until the status reaches 100 or reports a negative
                // failure code; a failed query is logged and keeps the old value, so polling continues.
                do
                {
                    // The first status query happens only after the first two-second wait.
                    Thread.Sleep(2000);
                    try
                    {
                        progress = reportConfigRepository.GetDbInstallationStatus();
                        SiAuto.Main.LogInt(Level.Message, "ReportConfig::DbConnectionViewModel:OnInstallDb:Progress", progress);
                        // The value is passed both as percentage and as UserState, and the handler
                        // uses UserState. A negative status makes ReportProgress throw
                        // ArgumentOutOfRangeException, which the catch logs, and the loop then
                        // ends on that value.
                        worker.ReportProgress(progress, progress);
                    }
                    catch (Exception exception)
                    {
                        SiAuto.Main.LogException("ReportConfig::DbConnectionViewModel:OnInstallDb", exception);
                    }
                }
                while (progress >= 0 && progress < 100);

                //Check if it is a zero-config install
                SiAuto.Main.LogBool("ReportConfig::DbConnectionViewModel:OnInstallDb:ZeroConfig", zeroConfig);
                // The follow-up request is sent only when the status ended at exactly 100, never
                // after a negative code.
                if (zeroConfig && progress == 100)
                {
                    ReportingService.SendRequestToReportGenerator("&zero-config=&full=", 0);
                }
            }
            else
            {
                SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnInstallDb:Error while creating valdano DB user");
            }
        }

        public const string IsDbBeingInstalledPropertyName = "IsDbBeingInstalled";

        private bool isDbBeingInstalled;
        /// <summary>
        /// True from the InstallDbArgs message until the worker's completion handler runs.
        /// </summary>
        public bool IsDbBeingInstalled
        {
            get
            {
                return isDbBeingInstalled;
            }
            set
            {
                if (isDbBeingInstalled == value)
                {
                    return;
                }

                RaisePropertyChanging(IsDbBeingInstalledPropertyName);
                isDbBeingInstalled = value;
                RaisePropertyChanged(IsDbBeingInstalledPropertyName);
            }
        }

       
    }
}

/*
 * Drives the database login screen: OnConnect builds two Entity Framework connection strings from
 * the server name and the chosen authentication, then checks the login on the server and turns
 * each negative status code into its own exception. It then finds the execution mode and, in
 * configuration mode, writes the server name to the registry and to the local configuration. The
 * work runs on a pool task, and the result is handled on the UI context: it shows the main window,
 * asks for a basic database setup, or shows an error box. OnInstallDB needs the connection strings
 * stored by an earlier OnConnect call. It creates a login, polls the installation status on a
 * BackgroundWorker, and then calls OnConnect again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Security;
using System.Text.RegularExpressions;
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
using ReportingConfig.UI.Communication;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.CustomProperties;
using ReportingConfig.UI.Enums;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.MessengerArgs;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.ViewModels.Windows
{
    public class DbConnectionViewModel : ViewModelBasevaldaNo
    {
        /// <summary>
        /// IsValid, and through it IsConnectable, is true only when every flag in this list is
        /// true; an empty list counts as valid.
        /// </summary>
        public ListProperty<bool> IsValidList { get; }
        public ObservableCollection<AuthenticationType> AuthTypes { get; }

        private string username;
        /// <summary>
        /// The password stays in a SecureString until OnConnect needs plain text for a SQL login.
        /// </summary>
        private SecureString passwordSecured;
        public SecureString PasswordSecured
        {
            get { return passwordSecured; }
            set
            {
                if (passwordSecured == value)
                    return;

                RaisePropertyChanging(() => PasswordSecured);
                passwordSecured = value;
                RaisePropertyChanged(() => PasswordSecured);
            }
        }
        public string Username
        {
            get { return username; }
            set
            {
                if (username == value)
                    return;

                RaisePropertyChanging(() => Username);
                username = value;
                RaisePropertyChanged(() => Username);
            }
        }
        private string serverName;
        public string ServerName
        {
            get { return serverName; }
            set
            {
                if (serverName == value)
                    return;

                RaisePropertyChanging(() => ServerName);
                serverName = value;
                // IsConnectable does not depend on ServerName, but the change is raised here as
                // well, so bindings check it again on each server edit.
                RaisePropertyChanged(() => IsConnectable);
                RaisePropertyChanged(() => ServerName);
            }
        }
        private AuthenticationType selectedAuthType;
        /// <summary>
        /// Set by OnConnect and read again by OnInstallDB, so an install needs a prior connect
        /// attempt to have filled both strings.
        /// </summary>
        private string masterConnectionString;
        private string configConnectionString;

        public AuthenticationType SelectedAuthType
        {
            get { return selectedAuthType; }
            set
            {
                if (selectedAuthType == value)
                    return;

                RaisePropertyChanging(() => SelectedAuthType);
                selectedAuthType = value;
                RaisePropertyChanged(() => SelectedAuthType);
            }
        }

        private readonly IReportConfigRepository reportConfigRepository;

        /// <summary>
        /// Any change to the validity list can flip IsConnectable, so bindings are told to re-read
        /// it.
        /// </summary>
        private void IsValidList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => IsConnectable);
        }

        public bool IsValid => IsValidList.All(e => e);

        public bool IsConnectable => IsValid;

        private bool installationInProgress;
        public bool InstallationInProgress
        {
            get { return installationInProgress; }
            set
            {
                if (installationInProgress == value)
                    return;

                RaisePropertyChanging(() => InstallationInProgress);
                installationInProgress = value;
                RaisePropertyChanged(() => InstallationInProgress);
            }
        }

        public string Version
        {
            get
            {
                // A version of "unknown" becomes empty, and the ?? turns a null version into empty
                // as well, so the property never returns null.
                var version = ProductInfo.ReportingServicesVersion != "unknown" ? ProductInfo.ReportingServicesVersion : string.Empty;
                return version ?? string.Empty;
            }
        }

        private RelayCommand connectCommand;
        public RelayCommand ConnectCommand => connectCommand ?? (connectCommand = new RelayCommand(OnConnect));

        private static string HidePassword(string connectionString)
        {
            // Masks a single-quoted password value, including doubled quotes inside it, before
            // logging; for example "password='a''b'" becomes "password='***'". A null input gives
            // an empty string.
            return Regex.Replace(connectionString ?? string.Empty, "password='(?:[^']|'')*'", "password='***'", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// The caller must be on the UI thread, because the continuation below is scheduled on the
        /// synchronization context that is current at this call.
        /// </summary>
        private void OnConnect()
        {
            SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnConnect");
            RaiseWorkStartedEvent();
            ProgressDialogVm.Title = ModelsAndContracts.Properties.RcLocalization.ProgressDialog_Title_ConnectToServer;
            ProgressDialogVm.ProgressMessage = string.Format(ModelsAndContracts.Properties.RcLocalization.ProgressDialog_ProgressMessage_ConnectToServer, ServerName);

            var task = Task.Factory.StartNew(() =>
            {
                ExecutionModusSpecifier.SpecifySever();
                // Windows authentication is the default; only the SQL code switches to a user id
                // and password pair.
                var authString = "integrated security=True";
                if (SelectedAuthType.Code == AuthenticationCode.SQL)
                {
                    var password = new NetworkCredential(string.Empty, PasswordSecured).Password;
                    // Single quotes are doubled so the value stays inside its quotes: O'k is
                    // written as password='O''k'.
                    var pw = password.Replace("'", "''");
                    authString = "user id=" + Username + ";password='" + pw + "'";
                }

                // The master string names no initial catalog, so the login check runs without
                // binding to the ReportConfig database.
                masterConnectionString = "metadata=res://*/DbModel2005.ReportConfigModel2005.csdl|res://*/DbModel2005.ReportConfigModel2005.ssdl|res://*/DbModel2005.ReportConfigModel2005.msl;provider=System.Data.SqlClient;provider connection string=\"data source=" + ServerName + ";" + authString + ";MultipleActiveResultSets=True;App=" + System.Windows.Forms.Application.ProductName + "\"";
                // Same server and credentials as the master string, but bound to the ReportConfig
                // catalog; the repository uses it after the login check passes.
                configConnectionString = "metadata=res://*/DbModel2005.ReportConfigModel2005.csdl|res://*/DbModel2005.ReportConfigModel2005.ssdl|res://*/DbModel2005.ReportConfigModel2005.msl;provider=System.Data.SqlClient;provider connection string=\"data source=" + ServerName + ";initial catalog=ReportConfig;" + authString + ";MultipleActiveResultSets=True;App=" + System.Windows.Forms.Application.ProductName + "\"";
                SiAuto.Main.LogString("ReportConfig::DbConnectionViewModel:OnConnect:MasterConnectionString", HidePassword(masterConnectionString));

                // Codes -3, -2 and -1 each become their own exception below; the continuation
                // treats DbDoesNotExistException on its own.
                var loginStauts = reportConfigRepository.CheckLogin(masterConnectionString);
                SiAuto.Main.LogInt("ReportConfig::DbConnectionViewModel:OnConnect:LoginStauts", loginStauts);
                if (loginStauts == -3)
                {
                    SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnConnect:SQL Authentification is not active");
                    throw new NoSqlAuthenticationException("SQL Authentification is not active!");
                }

                if (loginStauts == -2)
                {
                    SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnConnect:DB does not exist!");
                    throw new DbDoesNotExistException("Database does not exist!");
                }

                if (loginStauts == -1)
                {
                    SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnConnect:User " + Username + " does not have sufficient rights");
                    throw new UserHasNoRightsException("User " + Username + " does not have sufficient rights");
                }

                // local DB exists, so we can set the config connection string now (no exception yet)
                reportConfigRepository.SetConnectionString(configConnectionString);
                SiAuto.Main.LogString("ReportConfig::DbConnectionViewModel:OnConnect:ConfigConnectionString", HidePassword(configConnectionString));

                try
                {
                    //  check if database has required access rights
                    var executionModus = ExecutionModusSpecifier.SpecifyModus(reportConfigRepository, configConnectionString);
                    SiAuto.Main.LogString("ReportConfig::DbConnectionViewModel:OnConnect:ExecutionModus", ExecutionModusSpecifier.GetModusText());

                    if (executionModus == ExecutionModus.None)
                    {
                        // The outer message is empty and the localized text sits in the inner
                        // exception, so the error box built by the continuation shows an empty
                        // first line followed by that text.
                        throw new Exception(string.Empty, new Exception(ModelsAndContracts.Properties.RcLocalization.No_Access_Permission));
                    }

                    // Only configuration mode writes the server name to the registry and to the
                    // DbServer config item; other modes just log success.
                    if (executionModus == ExecutionModus.Configuration)
                    {
                        var config = new Dictionary<string, string> {{"SQLServer", ServerName}};
                        var rc = ReportingService.ConfigureRegistry(config);
                        SiAuto.Main.LogString(Level.Message, "ReportConfig::DbConnectionViewModel:OnConnect:Set registry keys result", rc);
                        Configurator.SetConfigItem("DbServer", ServerName);
                    }

                    SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnConnect:Connection to server '" + ServerName +
                                           "' succeeded");
                }
                catch (Exception ex)
                {
                    SiAuto.Main.LogException("ReportConfig::DbConnectionViewModel:OnConnect", ex);
                    throw;
                }
            });

            // Runs on the UI context whether the task succeeded or failed, so the progress dialog
            // is always closed first.
            task.ContinueWith(t =>
            {
                RaiseWorkEndedEvent();
                if (t.Exception == null)
                {
                    SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnConnect:Show main window");
                    Messenger.Default.Send(new MainWindowShowArgs());
                }
                else
                {
                    SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnConnect:Show error message");
                    // WrongLogInDataArgs is sent for every failure, including the missing-database
                    // case.
                    Messenger.Default.Send(new WrongLogInDataArgs());

                    // The task's AggregateException wraps the exception that was thrown, and
                    // InnerException takes the first one.
                    var real = t.Exception.InnerException;
                    if (real is DbDoesNotExistException)
                    {
                        Messenger.Default.Send(new AskForDbBasicConfiguration());
                    }
                    else
                    {
                        string message = string.Empty;
                        // Joins the message of each exception in the inner chain, each ending with
                        // a newline, so a wrapped cause still appears in the error box.
                        while (real != null)
                        {
                            message = message + real.Message + System.Environment.NewLine;
                            real = real.InnerException;
                        }

                        MessageBox.Show(string.Format(ModelsAndContracts.Properties.RcLocalization.DbConnection_Connection_Error_Text, ServerName, message),
                            ModelsAndContracts.Properties.RcLocalization.DbConnection_Connection_Error_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// The registry gets ZeroConfig and the server name, the config connection string is
        /// applied, and the installation status is polled until it finishes.
        /// </summary>
        private void OnInstallDB(InstallDbArgs installDbArgs)
        {
            SiAuto.Main.LogObject(Level.Message, "ReportConfig::DbConnectionViewModel:OnInstallDB", installDbArgs);
            var worker = new BackgroundWorker();
            worker.DoWork += (a, c) =>
            {
                SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnInstallDB:Creating valdano DB user");
                // Uses the master string from the last OnConnect; a result of -2 skips registry
                // setup and polling.
                var failrueCode = reportConfigRepository.CreateLogin(masterConnectionString);
                SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnInstallDB:Login successfully created");
                if (failrueCode != -2)
                {
                    var config = new Dictionary<string, string> {
                        {"ZeroConfig", installDbArgs.ZeroConfig.ToString()},
                        {"SQLServer", ServerName}
                    };

                    var rc = ReportingService.ConfigureRegistry(config);
                    SiAuto.Main.LogString(Level.Message, "ReportConfig::DbConnectionViewModel:OnInstallDB:Set registry keys result", rc);

                    // Applied here so that GetDbInstallationStatus in the loop below queries the
                    // ReportConfig catalog.
                    reportConfigRepository.SetConnectionString(configConnectionString);


                    // The loop ends when a read returns 100 or a negative failure code. A failed
                    // read keeps the last value, so polling goes on. The first poll comes after a
                    // 2 s wait.
                    var status = 0;
                    do
                    {
                        System.Threading.Thread.Sleep(2000);
                        try
                        {
                            status = reportConfigRepository.GetDbInstallationStatus();
                            SiAuto.Main.LogInt(Level.Message, "ReportConfig::DbConnectionViewModel:OnInstallDB:Progress", status);
                            // The status is passed both as percentage and as user state; the
                            // progress handler only reads the user state.
                            worker.ReportProgress(status, status);
                        }
                        catch (Exception e)
                        {
                            SiAuto.Main.LogException("ReportConfig::DbConnectionViewModel:OnInstallDB", e);
                        }

                    } while (status >= 0 && status < 100);
                }
                else
                {
                    SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnInstallDB:Error while creating valdano DB user");
                }
            };

            // Runs even when DoWork throws or the login was not created, and it always calls
            // OnConnect again, so the login is checked anew after each install attempt.
            worker.RunWorkerCompleted += (a, c) =>
            {
                InstallationInProgress = false;
                OnConnect();
            };
            // Each polled status is forwarded as text in a StringQueryDto message; if sending
            // fails, the error is only logged.
            worker.ProgressChanged += (sender, args) =>
            {
                if (args?.UserState != null)
                {
                    try
                    {
                        var result = args.UserState.ToString();
                        Messenger.Default.Send(new StringQueryDto { ReturnValue = result });
                    }
                    catch (Exception e)
                    {
                        SiAuto.Main.LogException("ReportConfig::DbConnectionViewModel:OnInstallDB", e);
                    }
                }
            };

            // Set before the worker starts, and reset only in RunWorkerCompleted.
            InstallationInProgress = true;
            worker.WorkerReportsProgress = true;
            SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnInstallDB:Worker created");
            worker.RunWorkerAsync();
            SiAuto.Main.LogMessage("ReportConfig::DbConnectionViewModel:OnInstallDB:Worker started");
        }
    }
}

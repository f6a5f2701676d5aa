using System;
using System.ComponentModel;
using System.Security;
using System.Runtime.InteropServices;

using GalaSoft.MvvmLight;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts.Contracts;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using WpfComponentsvaldaNo.ProgressDialog;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.Communication;

namespace ReportingConfig.UI.ViewModels.Windows
{
    /// <summary>
    /// Edits the outgoing mail server settings. Values are reloaded from the repository each time a
    /// ChangeMailServerArgs message arrives.
    /// </summary>
    public class MailServerViewModel : ViewModelBasevaldaNo
    {
        private readonly IReportConfigRepository reportConfigRepository;

        public MailServerViewModel(IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;
            Messenger.Default.Register<ChangeMailServerArgs>(this, OnChangeMailServer);
        }

        private void OnChangeMailServer(ChangeMailServerArgs obj)
        {
            LoadData();
        }

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "LoadData");
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, args) =>
                {
                    args.Result = reportConfigRepository.GetMailServerData();
                };
            // Runs on the thread that started the worker, so the assignments below update bound
            // properties safely.
            worker.RunWorkerCompleted += (sender, args) =>
                {
                    var mailData = (ModelsAndContracts.ModelsDto.MailServerDataDto)args.Result;
                    IsAutoServer = mailData.IsAutoServer;
                    Server = mailData.Server;
                    Username = mailData.Username;
                    // A fresh SecureString is built for each load, so a password typed earlier is
                    // replaced, not appended to.
                    PasswordSecured = new SecureString();
                    foreach (var character in mailData.Password)
                    {
                        PasswordSecured.AppendChar(character);
                    }
                    // HasSmtpAuth is assigned after the credentials. If it switches from true to
                    // false here, its setter blanks the Username and password that were just
                    // loaded.
                    HasSmtpAuth = mailData.HasSmtpAuth;
                    SenderAddress = mailData.SenderAddress;
                    Port = mailData.Port;
                    UseSSL = mailData.UseSSL;
                };
            worker.RunWorkerAsync();
            SiAuto.Main.LeaveMethod(Level.Debug, this, "LoadData");
        }

        private bool isAutoServer;
        /// <summary>
        /// The <see cref="IsAutoServer" /> property's name.
        /// </summary>
        public const string IsAutoServerPropertyName = "IsAutoServer";

        /// <summary>
        /// Sets and gets the IsAutoServer property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsAutoServer
        {
            get
            {
                return isAutoServer;
            }

            set
            {
                if (isAutoServer == value)
                {
                    return;
                }

                RaisePropertyChanging(IsAutoServerPropertyName);
                isAutoServer = value;
                RaisePropertyChanged(IsAutoServerPropertyName);
            }
        }

        private string server;
        /// <summary>
        /// The <see cref="Server" /> property's name.
        /// </summary>
        public const string ServerPropertyName = "Server";

        /// <summary>
        /// Sets and gets the Server property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string Server
        {
            get
            {
                return server;
            }

            set
            {
                if (server == value)
                {
                    return;
                }

                RaisePropertyChanging(ServerPropertyName);
                server = value;
                RaisePropertyChanged(ServerPropertyName);
            }
        }

        /// <summary>
        /// The port stays 25 until stored data is loaded.
        /// </summary>
        private int port = 25;
        /// <summary>
        /// The <see cref="Port" /> property's name.
        /// </summary>
        public const string PortPropertyName = "Port";

        /// <summary>
        /// Sets and gets the Port property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public int Port
        {
            get
            {
                return port;
            }

            set
            {
                if (port == value)
                {
                    return;
                }

                RaisePropertyChanging(PortPropertyName);
                port = value;
                RaisePropertyChanged(PortPropertyName);
            }
        }

        private string senderAddress;
        /// <summary>
        /// The <see cref="SenderAddress" /> property's name.
        /// </summary>
        public const string SenderAddressPropertyName = "SenderAddress";

        /// <summary>
        /// Sets and gets the SenderAddress property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string SenderAddress
        {
            get
            {
                return senderAddress;
            }

            set
            {
                if (senderAddress == value)
                {
                    return;
                }

                RaisePropertyChanging(SenderAddressPropertyName);
                senderAddress = value;
                RaisePropertyChanged(SenderAddressPropertyName);
            }
        }

        private string username;
        /// <summary>
        /// The <see cref="Username" /> property's name.
        /// </summary>
        public const string UsernamePropertyName = "Username";

        /// <summary>
        /// Sets and gets the Username property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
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

        private bool hasSmtpAuth;
        /// <summary>
        /// The <see cref="HasSmtpAuth" /> property's name.
        /// </summary>
        public const string HasSmtpAuthPropertyName = "HasSmtpAuth";

        /// <summary>
        /// Sets and gets the HasSmtpAuth property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool HasSmtpAuth
        {
            get
            {
                return hasSmtpAuth;
            }

            set
            {
                if (hasSmtpAuth == value)
                {
                    return;
                }
                 
                RaisePropertyChanging(HasSmtpAuthPropertyName);
                hasSmtpAuth = value;

                // Turning authentication off wipes the credentials. Clear empties the existing
                // SecureString in place, so no PasswordSecured change is raised.
                if (!hasSmtpAuth)
                {
                    Username = string.Empty;
                    if (PasswordSecured != null)
                        PasswordSecured.Clear();                               
                }

                RaisePropertyChanged(HasSmtpAuthPropertyName);
            }
        }

        private SecureString passwordSecured;
        /// <summary>
        /// The <see cref="PasswordSecured" /> property's name.
        /// </summary>
        public const string PasswordSecuredPropertyName = "PasswordSecured";

        /// <summary>
        /// Sets and gets the PasswordSecured property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public SecureString PasswordSecured
        {
            get
            {
                return passwordSecured;
            }

            set
            {
                if (passwordSecured == value)
                {
                    return;
                }

                RaisePropertyChanging(PasswordSecuredPropertyName);
                passwordSecured = value;
                RaisePropertyChanged(PasswordSecuredPropertyName);
            }
        }

        private bool useSSL;
        /// <summary>
        /// The <see cref="UseSSL" /> property's name.
        /// </summary>
        public const string UseSSLPropertyName = "UseSSL";

        /// <summary>
        /// Sets and gets the UseSSL property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool UseSSL
        {
            get
            {
                return useSSL;
            }

            set
            {
                if (useSSL == value)
                {
                    return;
                }

                RaisePropertyChanging(UseSSLPropertyName);
                useSSL = value;
                RaisePropertyChanged(UseSSLPropertyName);
            }
        }

        private RelayCommand saveCommand;


        public RelayCommand SaveCommand
        {
            get
            {
                return saveCommand
                    ?? (saveCommand = new RelayCommand(
                                          OnSaveCommand));
            }
        }

        /// <summary>
        /// Runs synchronously on the calling thread. The service is told to reload its mail
        /// configuration only after the repository write has returned.
        /// </summary>
        private void OnSaveCommand()
        {
            if (IsAutoServer)
            {
                // Auto mode overwrites the shown server with "auto" and stores empty credentials,
                // whatever Username and password hold.
                Server = "auto";
                reportConfigRepository.SetMailServerData(Server, Port, SenderAddress, UseSSL, "", "");
            }
            else 
            {
                // With no SecureString set, an empty password is stored.
                string plaintextPwd = "";
                if (PasswordSecured != null)
                {
                    // The SecureString is copied into an unmanaged BSTR. That buffer is zeroed and
                    // freed right away, but the managed copy in plaintextPwd stays alive until it
                    // is collected.
                    IntPtr plaintextPwdBSTR = Marshal.SecureStringToBSTR(PasswordSecured);
                    plaintextPwd = Marshal.PtrToStringBSTR(plaintextPwdBSTR);
                    Marshal.ZeroFreeBSTR(plaintextPwdBSTR);
                }
                reportConfigRepository.SetMailServerData(Server, Port, SenderAddress, UseSSL, Username, plaintextPwd);
			}

            ReportingService.UpdateMailServerConfiguration();
        }
    }
}

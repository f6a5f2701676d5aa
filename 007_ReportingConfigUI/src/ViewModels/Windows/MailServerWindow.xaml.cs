using System.Runtime.InteropServices;
using System.Security;
using System.Security.Authentication;
using System.Windows;
using System.Windows.Controls;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.Communication;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.Windows;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;

namespace ReportingConfig.UI.ViewModels.Windows
{
    /// <summary>
    ///     This class contains properties that a View can data bind to.
    ///     <para>
    ///         See http://www.galasoft.ch/mvvm
    ///     </para>
    /// </summary>
    public class MailServerViewModel : WpfComponentsvaldaNo.ProgressDialog.ViewModelBasevaldaNo
    {
        /// <summary>
        ///     The <see cref="IsAutoServer" /> property's name.
        /// </summary>
        public const string IsAutoServerPropertyName = "IsAutoServer";

        private bool isAutoServer = false;
        
        /// <summary>
        ///     The <see cref="Server" /> property's name.
        /// </summary>
        public const string ServerPropertyName = "Server";

        private string server;
        
        /// <summary>
        ///     The <see cref="Port" /> property's name.
        /// </summary>
        public const string PortPropertyName = "Port";

        /// <summary>
        /// Port stays 25 until a load replaces it.
        /// </summary>
        private int port = 25;

        /// <summary>
        ///     The <see cref="SenderAddress" /> property's name.
        /// </summary>
        public const string SenderAddressPropertyName = "SenderAddress";

        private string senderAddress;

        /// <summary>
        ///     The <see cref="Username" /> property's name.
        /// </summary>
        public const string UsernamePropertyName = "Username";

        private string username;
        
        /// <summary>
        ///     The <see cref="HasSmtpAuth" /> property's name.
        /// </summary>
        public const string HasSmtpAuthPropertyName = "HasSmtpAuth";

        private bool hasSmtpAuth = false;

        /// <summary>
        ///     The <see cref="PasswordSecured" /> property's name.
        /// </summary>
        public const string PasswordSecuredPropertyName = "PasswordSecured";

        private SecureString passwordSecured;

        /// <summary>
        ///     The <see cref="UseSSL" /> property's name.
        /// </summary>
        public const string UseSSLPropertyName = "UseSSL";

        private bool useSSL;
        
        private readonly ReportingConfig.ModelsAndContracts.Contracts.IReportConfigRepository reportConfigRepository;

        private GalaSoft.MvvmLight.Command.RelayCommand saveCommand;

        /// <summary>
        ///     Initializes a new instance of the MailServerViewModel class.
        /// </summary>
        public MailServerViewModel(ReportingConfig.ModelsAndContracts.Contracts.IReportConfigRepository reportConfigRepository)
        {
            this.reportConfigRepository = reportConfigRepository;

            // Data is loaded only when a ChangeMailServerArgs message arrives. The constructor
            // reads nothing from the repository, so fields keep their defaults until then.
            Messenger.Default.Register<ChangeMailServerArgs>(this, OnChangeMailServer);
        }

        private void OnChangeMailServer(ChangeMailServerArgs obj)
        {
            LoadData();
        }

        private void LoadData()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, nameof(LoadData));

            // The repository is read off the UI thread. RunWorkerCompleted runs back on the
            // starting thread, so the property setters below raise their change events there.
            var worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += (sender, args) =>
            {
                args.Result = reportConfigRepository.GetMailServerData();
            };

            worker.RunWorkerCompleted += (sender, args) =>
            {
                // If GetMailServerData threw, reading args.Result rethrows that error here,
                // wrapped in a TargetInvocationException.
                var dto = (ModelsAndContracts.ModelsDto.MailServerDataDto)args.Result;

                IsAutoServer = dto.IsAutoServer;
                Server = dto.Server;
                Username = dto.Username;
                // A new SecureString instance is created on every load. The PasswordSecured setter
                // compares references, so this always raises the change notification.
                PasswordSecured = new SecureString();
                foreach (var pwdChr in dto.Password)
                {
                    this.PasswordSecured.AppendChar(pwdChr);
                }
                // HasSmtpAuth is assigned after Username and the password. If this changes it to
                // false, its setter empties both values just loaded.
                HasSmtpAuth = dto.HasSmtpAuth;
                SenderAddress = dto.SenderAddress;
                Port = dto.Port;
                UseSSL = dto.UseSSL;

            };

            worker.RunWorkerAsync();

            // This logs when the work has been started, not when loading has finished.
            SiAuto.Main.LeaveMethod(Level.Debug, this, nameof(LoadData));
        }

        /// <summary>
        ///     Gets or sets a value indicating whether to use auto server name.
        ///     <para>
        ///         Changes to that property's value raise the PropertyChanged event. 
        ///     </para>
        /// </summary>
        public bool IsAutoServer
        {
            get
            {
                return isAutoServer;
            }

            set
            {
                // Assigning an equal value raises neither PropertyChanging nor PropertyChanged.
                if (isAutoServer == value)
                {
                    return;
                }

                RaisePropertyChanging(IsAutoServerPropertyName);
                isAutoServer = value;
                RaisePropertyChanged(IsAutoServerPropertyName);
            }
        }
        
        /// <summary>
        ///     Gets or sets the mail server.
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
        ///     Gets or sets the port.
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
        
        /// <summary>
        ///     Gets or sets the sender address.
        /// </summary>
        public string SenderAddress
        {
            get
            {
                return this.senderAddress;
            }

            set
            {
                if (this.senderAddress == value)
                {
                    return;
                }

                RaisePropertyChanging(SenderAddressPropertyName);
                this.senderAddress = value;
                RaisePropertyChanged(SenderAddressPropertyName);
            }
        }
        
        /// <summary>
        ///     Gets or sets the username.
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
        
        /// <summary>
        ///     Gets or sets a value indicating whether SMTP Authentication is required.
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

                // Turning authentication off empties the username and clears the password's
                // characters in place. The SecureString instance is kept, so no PasswordSecured
                // notification is raised. Turning authentication back on restores neither value.
                if (!hasSmtpAuth)
                {
                    Username = string.Empty;

                    // clear safe string object
                    this.PasswordSecured?.Clear();
                }
                
                RaisePropertyChanged(HasSmtpAuthPropertyName);
            }
        }

        /// <summary>
        ///     Gets or sets the secure password.
        /// </summary>
        public SecureString PasswordSecured
        {
            get
            {
                return passwordSecured;
            }

            set
            {
                // This is a reference comparison. Changing the characters of the same instance
                // raises no notification.
                if (this.passwordSecured == value)
                {
                    return;
                }

                RaisePropertyChanging(PasswordSecuredPropertyName);
                passwordSecured = value;
                RaisePropertyChanged(PasswordSecuredPropertyName);
            }
        }
        
        /// <summary>
        ///     Gets or sets a value indicating whether to use SSL.
        ///     <para>
        ///         Changes to that property's value raise the PropertyChanged event. 
        ///     </para>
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
        

        /// <summary>
        /// Gets the SaveCommand.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand SaveCommand
        {
            get
            {
                return saveCommand ?? (saveCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnSaveCommand));
            }
        }

        /// <summary>
        /// Method to invoke when the SaveCommand command is executed.
        /// </summary>
        private void OnSaveCommand()
        {
            // In auto mode the Server value is overwritten with "auto". Empty strings are sent as
            // username and password whatever HasSmtpAuth and the fields hold.
            if (IsAutoServer)
            {
                Server = "auto";
                reportConfigRepository.SetMailServerData(Server, Port, SenderAddress, UseSSL, string.Empty, string.Empty);
            }
            else
            {
                // With no SecureString present, an empty password is sent.
                string pwdPlainText = string.Empty;
                if (PasswordSecured != null)
                {
                    // The repository takes the password as a plain managed string.
                    pwdPlainText =
                        Marshal.PtrToStringBSTR(Marshal.SecureStringToBSTR(PasswordSecured));
                }
                
                reportConfigRepository.SetMailServerData(Server, Port, SenderAddress, UseSSL, Username,pwdPlainText);
            }
            
            // This runs after either branch, once the settings have been handed to the repository.
            ReportingService.UpdateMailServerConfiguration();
        }
    }
}

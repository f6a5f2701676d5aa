using System;
using System.Linq;
using System.Windows;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.Enums;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.UI.NorderiaHandling;

namespace ReportingConfig.UI.Views.Windows
{
    /// <summary>
    /// Interaktionslogik für NorderiaCredentialsView.xaml
    /// </summary>
    public partial class NorderiaCredentialsView : Window
    {
        /// <summary>
        /// Null when the parameterless constructor is used, in which case OK runs no follow-up
        /// action.
        /// </summary>
        private readonly AskForNorderiaUserCredentialsArgs args;
        public NorderiaCredentialsView(AskForNorderiaUserCredentialsArgs args)
        {
            this.args = args;
            InitializeComponent();

            // An empty setting falls back to the current session; for example, an empty
            // NorderiaServer gives Environment.MachineName.
            var server = Configurator.Get("NorderiaServer", "");
            if (string.IsNullOrEmpty(server))
            {
                server = Environment.MachineName;
            }
            var domain = Configurator.Get("NorderiaAccountDomain", "");
            if (string.IsNullOrEmpty(domain))
            {
                domain = Environment.UserDomainName;
            }
            var username = Configurator.Get("NorderiaUsername", "");
            if (string.IsNullOrEmpty(username))
            {
                username = Environment.UserName;
            }
            TxtServer.Text = server;
            TxtUsername.Text = string.IsNullOrEmpty(domain)
                ? username
                : string.Format("{0}\\{1}", domain, username);
            var allowRemote = Configurator.Get("AllowRemoteNORDERIA", "");
            if (string.IsNullOrEmpty(allowRemote))
            {
                allowRemote = "False";
            }
            // bool.Parse accepts "True" or "False" in any letter case; any other setting value
            // throws FormatException out of the constructor.
            var allowRemoteExc = bool.Parse(allowRemote);
            // Without remote access the server box stays disabled and keeps its prefilled value.
            LblServer.IsEnabled = allowRemoteExc;
            TxtServer.IsEnabled = allowRemoteExc;
            // The password is the only field with no prefill, so it receives focus.
            TxtPassword.Focus();
        }


        
        /// <summary>
        /// Prefills from the credentials NorderiaHandler already holds rather than from configuration;
        /// args stays null, so OK only stores the credentials.
        /// </summary>
        public NorderiaCredentialsView()
        {
            InitializeComponent();

            // Empty stored values fall back to the session values exactly as in the
            // configuration-based constructor.
            var server = NorderiaHandler.Credentials.ServerName;
            if (string.IsNullOrEmpty(server))
            {
                server = Environment.MachineName;
            }
            var domain = NorderiaHandler.Credentials.AccountDomain;
            if (string.IsNullOrEmpty(domain))
            {
                domain = Environment.UserDomainName;
            }
            var username = NorderiaHandler.Credentials.Username;
            if (string.IsNullOrEmpty(username))
            {
                username = Environment.UserName;
            }
            TxtServer.Text = server;
            TxtUsername.Text = string.IsNullOrEmpty(domain)
                                   ? username
                                   : string.Format("{0}\\{1}", domain, username);
            var allowRemote = Configurator.Get("AllowRemoteNORDERIA", "");
            if (string.IsNullOrEmpty(allowRemote))
            {
                allowRemote = "False";
            }
            var allowRemoteExc = bool.Parse(allowRemote);
            LblServer.IsEnabled = allowRemoteExc;
            TxtServer.IsEnabled = allowRemoteExc;   
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            var server = TxtServer.Text;
            var p = TxtUsername.Text.Split('\\');
            var username = p.Length > 0 ? p[0] : string.Empty;
            // Without an explicit domain, the machine name is used as the account domain.
            var domain = Environment.MachineName;
            if (p.Count() == 2)
            {
                domain = p[0];
                username = p[1];
            }
            var password = TxtPassword.Password;
            // Credentials are replaced before any follow-up, so the actions below run with the
            // values just entered.
            NorderiaHandler.Credentials = new HelpClasses.UserCredentials
            {
                ServerName = server,
                AccountDomain = domain,
                Username = username,
                Password = password
            };
            
            Close();
            if (args != null)
            {
                var locator = Application.Current.Resources["Locator"]as ViewModelLocator;
                // Without a "Locator" resource the credentials are still stored, but no follow-up
                // action runs.
                if (locator == null) return;
                if (args.Action == NorderiaTaskAction.LOAD)
                {
                    locator.ReportGenerationVM.LoadData(0);
                }
                else if (args.Action == NorderiaTaskAction.DELETE)
                {
                    // DELETE is broadcast as DeleteTaskArgs with the task id and name, for
                    // whichever recipient is registered.
                    Messenger.Default.Send(new DeleteTaskArgs { TaskId = args.TaskId, TaskName = args.TaskName });
                }
                else if (args.Action == NorderiaTaskAction.DELETE_ALL)
                {
                    // DELETE_ALL maps the task id and name onto the report config's Id and
                    // ReportName.
                    locator.ReportGenerationVM.ReportConfigDelete(new ReportConfigDeleteArgs{Id = args.TaskId, ReportName = args.TaskName  });
                }
                else if (args.Action == NorderiaTaskAction.CREATE_MODIFY)
                {
                    NorderiaHandler.Credentials = new HelpClasses.UserCredentials
                    {
                        ServerName = TxtServer.Text,
                        AccountDomain = domain,
                        Username = username,
                        Password = password
                    };
                    // Saves the task through TaskVM's command with a null parameter, after the
                    // credentials above are in place.
                    locator.TaskVM.SaveTaskCommand.Execute(null);

                }
            }
        }
    }
}

using System;
using System.Configuration;
using System.Data.Entity.Core;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.Business.Repositories;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.Enums;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using ReportingConfig.UI.ViewModels.Windows;
using Xunit;

namespace ReportingConfig.UI.Tests
{
    /// <summary>
    /// The windows' commands as their bound controls run them: the real view models and repository, down to a
    /// database port on this machine where no SQL Server listens, or to a fake ReportingServices on 127.0.0.1.
    /// Commands whose method shows a MessageBox cannot be loaded under Mono (no PresentationFramework).
    /// </summary>
    public class WindowCommandTests : IDisposable
    {
        private const string ConfigConnectionString =
            "metadata=res://*/DbModel2005.ReportConfigModel2005.csdl|res://*/DbModel2005.ReportConfigModel2005.ssdl|res://*/DbModel2005.ReportConfigModel2005.msl;provider=System.Data.SqlClient;" +
            "provider connection string=\"data source=127.0.0.1,1;initial catalog=ReportConfig;user id=sa;password='x';Connection Timeout=1;MultipleActiveResultSets=True;App=ReportingConfig\"";

        private readonly FakeReportingServices server = new FakeReportingServices(int.Parse(ConfigurationManager.AppSettings["Port"]));
        private readonly string log = Path.GetTempFileName();
        private readonly string sic = Path.GetTempFileName();

        public WindowCommandTests()
        {
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());

            ExecutionModusSpecifier.ServerName = "127.0.0.1";
            ExecutionModusSpecifier.ExecModus = ExecutionModus.CONFIG;
            File.WriteAllText(sic, "Enabled = True\nConnections = file(filename=\"" + log + "\")\n");
            SiAuto.Si.LoadConfiguration(sic);
        }

        public void Dispose()
        {
            SiAuto.Si.Enabled = false;
            server.Dispose();
            File.Delete(sic);
            File.Delete(log);
        }

        private static ReportConfigRepository Repository()
        {
            var repository = new ReportConfigRepository();
            repository.SetConnectionString(ConfigConnectionString);
            return repository;
        }

        private bool Logged(string text)
        {
            for (var i = 0; i < 300; i++, Thread.Sleep(100))
                using (var stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    if (new StreamReader(stream).ReadToEnd().Contains(text)) return true;
            return false;
        }

        private string Requested()
        {
            for (var i = 0; i < 100 && server.Requests.Count == 0; i++) Thread.Sleep(100);
            lock (server.Requests) return server.Requests.Single();
        }

        [Fact]
        public void MainWindow_UpdateTemplates_AsksTheReportGeneratorThroughReportingServices()
        {
            var viewModel = new MainWindowViewModel(Repository());

            viewModel.UpdateTemplateCommand.Execute(null);

            Assert.Equal("/?Action=GenerateReport&Type=6&templates=&Timeout=0", Requested());
        }

        [Fact]
        public void DbConnectionAndFirstConfig_InstallingTheDatabaseStopsAtTheServerAndSkipsTheRegistry()
        {
            var dbConnection = new DbConnectionViewModel(new ReportConfigRepository()) { ServerName = "127.0.0.1,1", Username = "sa" };
            dbConnection.SelectedAuthType = dbConnection.AuthTypes.Single(a => a.Code == AuthenticationCode.SQL_SERVER_AUTHENTICATION);
            dbConnection.PasswordSecured = new NetworkCredential("", "secret").SecurePassword;
            try
            {
                // Connect builds the login from the bound fields and logs it without the password.
                dbConnection.ConnectCommand.Execute(null);
                Assert.True(Logged("data source=127.0.0.1,1;user id=sa;password='***'"));

                // OK in the first-configuration dialog stores the choice and has the database installed.
                var firstConfig = new FirstConfigDialogViewModel { ZeroConfigSelected = false };
                firstConfig.OkCommand.Execute(null);

                Assert.True(Logged("OnInstallDb:Error while creating valdano DB user"));
                Assert.Equal("false", Configurator.Get("ZeroConfig"));
                Assert.DoesNotContain("secret", File.ReadAllText(log));
                Assert.Empty(server.Requests);
            }
            finally
            {
                dbConnection.Cleanup();
            }
        }

        [Fact]
        public void MailServer_Save_StoresAtTheDatabaseBeforeTellingReportingServices()
        {
            var viewModel = new MailServerViewModel(Repository()) { Server = "smtp.example", Port = 25, SenderAddress = "reports@example" };

            var error = Assert.Throws<TargetInvocationException>(() => viewModel.SaveCommand.Execute(null));

            Assert.IsType<SqlException>(Assert.IsType<EntityException>(error.InnerException).InnerException);
            Assert.Empty(server.Requests);
        }

        [Fact]
        public void HistoricalReports_ExecuteTaskOld_RequestsTheTickedRunAgain()
        {
            var viewModel = new HistoricalReportsViewModel(Repository());
            viewModel.Tasks.Add(new HistoricalTaskEntryViewModel(Repository()) { SessionId = 42 });
            viewModel.Tasks.Add(new HistoricalTaskEntryViewModel(Repository()) { SessionId = 43, IsSelected = true });

            viewModel.ExecuteTaskOldCommand.Execute(null);

            Assert.Equal("/?Action=GenerateReport&Type=6&historical-old=&CallHistoryId=43&UserName=" + Environment.UserName + "&Timeout=3600", Requested());
        }

        [Fact]
        public void ConnectionConfigs_SelectingAConfig_AnnouncesItsId()
        {
            var viewModel = new ConnectionConfigListViewModel(Repository());
            var announced = -1;
            Messenger.Default.Register<SelectedConnectionConfigChangedArgs>(this, args => announced = args.Id);

            viewModel.SelectedConnectionConfig = new ConnectionConfigEntryViewModel(Repository()) { Id = 5 };
            Messenger.Default.Unregister(this);

            Assert.Equal(5, announced);
        }
    }
}

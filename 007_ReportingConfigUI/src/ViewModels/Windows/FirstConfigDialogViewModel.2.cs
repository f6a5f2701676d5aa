/*
 * Shows a first-run choice between a zero-configured and a manually configured database. Both
 * buttons switch to the database connection view. OK also writes the choice to the config file on
 * a background thread and then sends InstallDbArgs, which DbConnectionViewModel handles by
 * installing the database.
 */
using System.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.UI.Communication;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.MessengerArgs;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.ViewModels.Windows
{
    /// <summary>
    /// ViewModel for window displayed on first-run
    /// </summary>
    public class FirstConfigDialogViewModel : ViewModelBasevaldaNo
    {
        /// <summary>
        /// Indicates whether the User wants a zero-configured Database (true) or a manual configuration (false)
        /// </summary>
        public bool ZeroConfigSelected { get; set; }

        private RelayCommand okCommand;
        private RelayCommand cancelCommand;

        public FirstConfigDialogViewModel()
        {
            // Zero configuration is preselected.
            ZeroConfigSelected = true;
        }

        public RelayCommand OkCommand
        {
            get
            {
                return okCommand ?? (okCommand = new RelayCommand(OnOkClick));
            }
        }

        public RelayCommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(onCancelClick));
            }
        }

        /// <summary>
        /// The view switch is sent first; the config write and install message then run on a
        /// separate thread.
        /// </summary>
        private void OnOkClick()
        {
            Messenger.Default.Send(new ShowDbConnectionViewArgs());
            SiAuto.Main.LogMessage("creating thread");
            var initialConfigThread = new Thread(PerformInitialConfiguration)
                                      {
                                          IsBackground = true
                                      };
            initialConfigThread.Start();
            SiAuto.Main.LogThread("initialConfigThread", initialConfigThread);
        }

        /// <summary>
        /// Only switches views; nothing is written and no installation starts.
        /// </summary>
        private void onCancelClick()
        {
            Messenger.Default.Send(new ShowDbConnectionViewArgs());
        }

        private void PerformInitialConfiguration()
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "PerformInitialConfiguration");
            SiAuto.Main.LogValue("PerformInitialConfiguration::ZeroConfigSelected", ZeroConfigSelected);
            // Stored as lowercase "true" or "false", the form OnInstallDb later reads back with a
            // default of "false".
            Configurator.UpdateConfigFile("ZeroConfig", ZeroConfigSelected.ToString().ToLower());
            SiAuto.Main.LogMessage("Config updated with new ZeroConfig Value, sending install DB message");
            // Sent after the config update, so the install path already sees the new ZeroConfig
            // value.
            Messenger.Default.Send(new InstallDbArgs { ZeroConfig = ZeroConfigSelected });
            SiAuto.Main.LeaveMethod(Level.Debug, this, "PerformInitialConfiguration");
        }
    }
}

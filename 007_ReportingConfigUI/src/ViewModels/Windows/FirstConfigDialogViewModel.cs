/*
 * Backs the first-configuration dialog. ZeroConfig starts as true; OK switches back to the
 * connection view and sends InstallDbArgs with the current ZeroConfig choice, which
 * DbConnectionViewModel.OnInstallDB receives. Cancel only switches the view, so no install is
 * started.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.UI.MessengerArgs;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.ViewModels.Windows
{
    public class FirstConfigDialogViewModel : ViewModelBasevaldaNo
    {
        private bool zeroConfig;

        public FirstConfigDialogViewModel()
        {
            SiAuto.Main.LogMessage("ReportConfig::FirstConfigDialogViewModel:Constructor");
            // Set through the property, so a fresh dialog opens with zero configuration selected.
            ZeroConfig = true;
        }

        public bool ZeroConfig
        {
            get { return zeroConfig; }
            set
            {
                if (zeroConfig == value)
                    return;

                RaisePropertyChanging(() => ZeroConfig);
                zeroConfig = value;
                RaisePropertyChanged(() => ZeroConfig);
            }
        }

        private RelayCommand okCommand;
        public RelayCommand OkCommand => okCommand ?? (okCommand = new RelayCommand(OnOk));

        private RelayCommand cancelCommand;
        public RelayCommand CancelCommand => cancelCommand ?? (cancelCommand = new RelayCommand(OnCancel));

        private void OnOk()
        {
            // The view switch is sent before the install request, so the connection view is
            // showing while the install runs.
            Messenger.Default.Send(new ShowDbConnectionViewArgs());
            SiAuto.Main.LogMessage("ReportConfig::FirstConfigViewModel:OnUpdateZeroConfig:Sending install DB message");
            Messenger.Default.Send(new InstallDbArgs {ZeroConfig = ZeroConfig});
        }

        private void OnCancel()
        {
            Messenger.Default.Send(new ShowDbConnectionViewArgs());
        }
    }
}

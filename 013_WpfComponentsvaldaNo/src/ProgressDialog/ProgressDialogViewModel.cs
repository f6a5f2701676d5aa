using System.Threading;
using System.Windows.Input;
using GalaSoft.MvvmLight;

namespace WpfComponentsvaldaNo.ProgressDialog
{
    /// <summary>
    /// Data shown by the progress dialog: its title and message, and the token its Cancel button
    /// signals.
    /// </summary>
    public class ProgressDialogViewModel : ViewModelBase
    {
        private string title;
        private string progressMessage;
        private ICommand cancelCommand;

        public string Title
        {
            get { return title; }
            set
            {
                if (title == value) return;
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        public string ProgressMessage
        {
            get { return progressMessage; }
            set
            {
                if (progressMessage == value) return;
                progressMessage = value;
                RaisePropertyChanged("ProgressMessage");
            }
        }

        /// <summary>
        /// Set by the code that runs the work; CancelCommand cancels it.
        /// </summary>
        public CancellationTokenSource TokenSource { get; set; }

        public bool IsCancelled
        {
            get { return TokenSource != null && TokenSource.IsCancellationRequested; }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = new CancelCommand(this)); }
        }
    }
}

using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using WpfComponentsvaldaNo.ProgressDialog;

namespace WpfComponentsvaldaNo.ProgressDialogPro
{
    /// <summary>
    /// Runs work on a BackgroundWorker behind a modal progress dialog and returns how it ended. The
    /// work reports progress and checks for cancellation with ReportWithCancellationCheck.
    /// </summary>
    public static class ProgressDialogProvaldaNo
    {
        public static ProgressDialogResult Execute(Window owner, string title, string message,
            Action<BackgroundWorker, DoWorkEventArgs> work, ProgressDialogSettings settings)
        {
            var viewModel = new ProgressDialogViewModel { Title = title, ProgressMessage = message };
            var dialog = new ProgressDialogvaldaNo { DataContext = viewModel };
            if (owner != null)
            {
                dialog.Owner = owner;
            }
            else
            {
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            dialog.ProgressBar.IsIndeterminate = settings.Indeterminate;
            dialog.BtnCancel.Visibility = settings.AllowCancel ? Visibility.Visible : Visibility.Collapsed;

            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = settings.AllowCancel };
            viewModel.TokenSource = new CancellationTokenSource();
            viewModel.TokenSource.Token.Register(() => { if (worker.IsBusy && worker.WorkerSupportsCancellation) worker.CancelAsync(); });

            ProgressDialogResult result = null;
            worker.DoWork += (s, e) => work(worker, e);
            worker.ProgressChanged += (s, e) =>
            {
                if (!settings.Indeterminate) dialog.ProgressBar.Value = e.ProgressPercentage;
                var text = e.UserState as string;
                if (text != null)
                {
                    viewModel.ProgressMessage = settings.ShowPercentage ? text + " (" + e.ProgressPercentage + "%)" : text;
                }
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                result = new ProgressDialogResult(e);
                dialog.Close();
            };
            dialog.Loaded += (s, e) => worker.RunWorkerAsync();
            dialog.ShowDialog();
            return result;
        }

        /// <summary>
        /// Returns true (and marks the work cancelled) when cancellation was asked for; otherwise
        /// reports the percentage and the formatted message and returns false.
        /// </summary>
        public static bool ReportWithCancellationCheck(BackgroundWorker worker, DoWorkEventArgs e, int percentProgress,
            string messageFormat, params object[] args)
        {
            if (CheckForPendingCancellation(worker, e)) return true;
            worker.ReportProgress(percentProgress, string.Format(messageFormat, args));
            return false;
        }

        /// <summary>
        /// Marks the work cancelled when cancellation was asked for.
        /// </summary>
        public static bool CheckForPendingCancellation(BackgroundWorker worker, DoWorkEventArgs e)
        {
            if (worker.WorkerSupportsCancellation && worker.CancellationPending)
            {
                e.Cancel = true;
                return true;
            }
            return false;
        }
    }
}

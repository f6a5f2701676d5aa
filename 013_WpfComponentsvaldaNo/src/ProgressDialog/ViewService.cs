using System.Windows;

namespace WpfComponentsvaldaNo.ProgressDialog
{
    /// <summary>
    /// Opens and closes the progress dialog over a window.
    /// </summary>
    public static class ViewService
    {
        /// <summary>
        /// Shows the dialog (not modal, so the work goes on) over the owner; isIndeterminate makes
        /// its bar run without a percentage.
        /// </summary>
        public static ProgressDialogvaldaNo ShowProgressDialog(Window owner, ProgressDialogViewModel viewModel, bool isIndeterminate)
        {
            var dialog = new ProgressDialogvaldaNo { DataContext = viewModel };
            dialog.ProgressBar.IsIndeterminate = isIndeterminate;
            if (owner != null && owner.IsVisible)
            {
                dialog.Owner = owner;
            }
            else
            {
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            dialog.Show();
            return dialog;
        }

        /// <summary>
        /// Closes the dialog (null is ignored) and brings the owner back to front.
        /// </summary>
        public static void CloseProgressDialog(Window owner, ProgressDialogvaldaNo dialog)
        {
            if (dialog != null)
            {
                dialog.Close();
            }
            if (owner != null && owner.IsVisible)
            {
                owner.Activate();
            }
        }
    }
}

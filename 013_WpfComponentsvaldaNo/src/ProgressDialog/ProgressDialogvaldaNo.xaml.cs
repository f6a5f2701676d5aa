using System.Windows;

namespace WpfComponentsvaldaNo.ProgressDialog
{
    /// <summary>
    /// Window that shows a ProgressDialogViewModel (title, message, progress bar) while work runs.
    /// </summary>
    public partial class ProgressDialogvaldaNo : Window
    {
        public ProgressDialogvaldaNo()
        {
            InitializeComponent();
        }
    }
}

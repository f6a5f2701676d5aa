using ReportingConfig.UI.HelpClasses;

namespace ReportingConfig.UI.Views.Windows
{
    #region

    using System.Windows;

    #endregion

    /// <summary>
    /// Interaction logic for MailServerView.xaml
    /// </summary>
    public partial class MailServerView : BaseWindow
    {
        #region Static Fields

        /// <summary>
        /// Static, so all mail server windows share one reference. Constructing a window with a
        /// parent replaces the value from any earlier window.
        /// </summary>
        private static MainWindow mainWindow;

        #endregion

        #region Constructors and Destructors

        public MailServerView()
        {
            this.InitializeComponent();
        }

        public MailServerView(MainWindow parent)
        : this()
        {
            mainWindow = parent;
        }
        #endregion

        #region Methods

        /// <summary>
        /// The password never goes through a binding: the box hands its SecureString to the view
        /// model, which reads it on Save.
        /// </summary>
        private void TxtPassword_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((ViewModels.Windows.MailServerViewModel)DataContext).PasswordSecured = ((System.Windows.Controls.PasswordBox)sender).SecurePassword;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion
    }
}

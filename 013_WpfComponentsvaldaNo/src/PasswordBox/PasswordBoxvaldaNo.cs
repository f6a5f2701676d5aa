using System.Windows.Controls;

namespace WpfComponentsvaldaNo.PasswordBox
{
    /// <summary>
    /// Password box of the valdaNo controls: a masked input whose text is read and set as
    /// PasswordPlainText.
    /// </summary>
    public class PasswordBoxvaldaNo : UserControl
    {
        private readonly System.Windows.Controls.PasswordBox passwordBox = new System.Windows.Controls.PasswordBox();

        public PasswordBoxvaldaNo()
        {
            Content = passwordBox;
        }

        public string PasswordPlainText
        {
            get { return passwordBox.Password; }
            set { passwordBox.Password = value ?? string.Empty; }
        }

        public void Clear()
        {
            passwordBox.Clear();
        }
    }
}

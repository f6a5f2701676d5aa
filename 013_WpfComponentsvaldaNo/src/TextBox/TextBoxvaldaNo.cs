namespace WpfComponentsvaldaNo.TextBox
{
    /// <summary>
    /// Text box of the valdaNo controls; the views use it as a plain TextBox (Text, Focus).
    /// </summary>
    public class TextBoxvaldaNo : System.Windows.Controls.TextBox
    {
    }
}

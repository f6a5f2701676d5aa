namespace WpfComponentsvaldaNo.ProgressDialogPro
{
    /// <summary>
    /// How ProgressDialogProvaldaNo.Execute shows its dialog.
    /// </summary>
    public class ProgressDialogSettings
    {
        public ProgressDialogSettings(bool allowCancel, bool indeterminate, bool showPercentage)
        {
            AllowCancel = allowCancel;
            Indeterminate = indeterminate;
            ShowPercentage = showPercentage;
        }

        /// <summary>Shows a Cancel button that asks the work to stop.</summary>
        public bool AllowCancel { get; private set; }

        /// <summary>The bar runs without showing the reported percentage.</summary>
        public bool Indeterminate { get; private set; }

        /// <summary>Appends the reported percentage to the message.</summary>
        public bool ShowPercentage { get; private set; }
    }
}

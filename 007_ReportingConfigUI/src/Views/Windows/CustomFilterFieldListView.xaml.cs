/*
 * Hosts a window that closes itself when a CloseWindowArgs message arrives through the default
 * messenger. The constructor builds the XAML content first and then registers this instance for
 * that message, so the window can be closed from outside without any reference to it.
 */
using System.Windows.Controls.Primitives;
using ReportingConfig.UI.Enums;
using ReportingConfig.UI.HelpClasses;


namespace ReportingConfig.UI.Views.Windows
{
    #region

    using System.Windows;

    using GalaSoft.MvvmLight.Messaging;

    using ReportingConfig.ModelsAndContracts;
    using ReportingConfig.UI.MessengerArgs;
    using System.Windows.Controls;

    #endregion

    /// <summary>
    /// Interaction logic for CustomFilterFieldListView.xaml
    /// </summary>
    public partial class CustomFilterFieldListView : BaseWindow
    {
        #region Constructors and Destructors

        public CustomFilterFieldListView()
        {
            this.InitializeComponent();

            // Message from View VM
            Messenger.Default.Register<CloseWindowArgs>(this, this.OnCloseWindow);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs for every CloseWindowArgs sent on the default messenger, whatever its sender, so
        /// one such message closes this window and any other window registered the same way.
        /// </summary>
        private void OnCloseWindow(CloseWindowArgs obj)
        {
            this.Close();
        }

        public void Connect(int connectionId, object target)
        {
        }

        #endregion
    }
}

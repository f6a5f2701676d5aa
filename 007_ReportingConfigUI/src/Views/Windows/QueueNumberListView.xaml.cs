/*
 * Hosts a window that closes itself when a CloseWindowArgs message arrives through the default
 * messenger. The constructor builds the XAML content and then registers this instance as the
 * recipient.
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
    /// Interaction logic for QueueNumberListView.xaml
    /// </summary>
    public partial class QueueNumberListView : BaseWindow
    {
        #region Constructors and Destructors

        public QueueNumberListView()
        {
            this.InitializeComponent();

            // Message from View VM
            Messenger.Default.Register<CloseWindowArgs>(this, this.OnCloseWindow);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Any CloseWindowArgs on the default messenger lands here regardless of sender, so one
        /// message closes every open window registered for it.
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

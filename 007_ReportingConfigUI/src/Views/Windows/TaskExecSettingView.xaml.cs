/*
 * Code-behind for a task execution settings window that closes from its Cancel button or when a
 * TaskSchedulerCloseArgs message arrives over the default messenger; any sender of that message
 * closes every registered instance.
 */
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.MessengerArgs;
using System.Windows;

namespace ReportingConfig.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for TaskExecSettingView.xaml
    /// </summary>
    public partial class TaskExecSettingView : BaseWindow
    {
        public TaskExecSettingView()
        {
            InitializeComponent();
            // The message contents are ignored, and receiving one closes the window just as Cancel
            // does.
            Messenger.Default.Register<TaskSchedulerCloseArgs>(this, TaskSchedulerClose);
        }

        private void TaskSchedulerClose(TaskSchedulerCloseArgs args)
        {
            Close();
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

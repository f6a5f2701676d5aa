/*
 * Task-execution settings window that closes when Cancel is clicked or when any
 * TaskSchedulerCloseArgs message arrives through Messenger.Default.
 */
using System.Windows;
using System.Windows.Interop;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.Windows;

namespace ReportingConfig.UI.Views.Windows
{
    public partial class TaskExecSettingView : BaseWindow
    {
        public TaskExecSettingView()
        {
            InitializeComponent();
            Messenger.Default.Register<TaskSchedulerCloseArgs>(this, TaskSchedulerClose);
        }

        /// <summary>
        /// The message's contents are not read; any TaskSchedulerCloseArgs sent while this window
        /// is registered closes it.
        /// </summary>
        private void TaskSchedulerClose(TaskSchedulerCloseArgs args)
        {
            Close();
        }

        private void AskForReportGenerator(AskForReportGeneratorArgs args)
        {
            var win = new NorderiaReportGeneatorView(args) { Owner = this };
            win.ShowDialog();
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

/*
 * Shows a modal prompt for the report-generator executable's path. It saves that path to
 * configuration under "ReportGenerator" and then re-runs the command that needed it. OK checks
 * that the typed path exists, writes the setting, closes the window, and picks a view-model
 * command from the application-wide "Locator" resource according to the request's Action. If the
 * path does not exist, OK opens the file picker instead, and the window stays open.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.Enums;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels;
using System.Configuration;
using System.IO;

namespace ReportingConfig.UI.Views.Windows
{
    public partial class NorderiaReportGeneatorView : Window
    {
        /// <summary>
        /// Request that opened this window; only its Action is read, to choose which command to
        /// re-run once the path is saved.
        /// </summary>
        private readonly AskForReportGeneratorArgs args;
        public NorderiaReportGeneatorView(AskForReportGeneratorArgs args)
        {
            this.args = args;
            InitializeComponent();
        }

        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            if (File.Exists(FilePath.Text))
            {
                Configurator.UpdateConfigFile("ReportGenerator", FilePath.Text);
                // The window is closed before the chosen command executes, so the command runs
                // with this dialog already gone.
                Close();
                var loc = Application.Current.Resources["Locator"] as ViewModelLocator;
                // If the "Locator" resource is missing or of another type, the path is still saved
                // but no command re-runs.
                if (loc != null)
                {
                    switch (args.Action)
                    {
                        // Delete actions re-run nothing; for them only the path is stored.
                        case NorderiaTaskAction.DELETE:
                        case NorderiaTaskAction.DELETE_ALL:
                            break;
                        case NorderiaTaskAction.CREATE_MODIFY:
                            loc.TaskVM.SaveTaskCommand.Execute(null);
                            break;
                        case NorderiaTaskAction.GENERATE:
                            loc.ReportGenerationVM.GenerateReportCommand.Execute(null);
                            break;
                        case NorderiaTaskAction.GENERATE_HISTORICAL_OLD:
                            loc.HistoricalReportsVM.ExecuteTaskOldCommand.Execute(null);
                            break;
                        case NorderiaTaskAction.GENERATE_HISTORICAL_NEW:
                            loc.TaskExecSettingVM.ExecuteTaskWithNewDataCommand.Execute(null);
                            break;
                    }
                }
                return;
            }
            GetFile();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnBrowse_OnClick(object sender, RoutedEventArgs e)
        {
            GetFile();
        }

        private void GetFile()
        {
            // The picker opens on the currently configured generator path, or on an empty name
            // when no such setting exists, and lists only .exe files.
            var dlg = new OpenFileDialog { FileName = ConfigurationManager.AppSettings["ReportGenerator"] ?? string.Empty, DefaultExt = ".exe", Filter = "Executable (.exe)|*.exe" };
            var result = dlg.ShowDialog();
            // ShowDialog returns a nullable bool; only true (a file was chosen) replaces the text,
            // while Cancel leaves it unchanged.
            if (result == true)
            {
                string fileName = dlg.FileName;
                FilePath.Text = fileName;
            }
        }
    }
}

/*
 * Asks the user for the path of an executable report generator and then resumes the action that
 * needed it. OK accepts the path only if the file exists: it stores the path as the
 * "ReportGenerator" config item, closes the window, and runs the command that matches the action
 * passed in. If the file is missing, a file picker opens instead. Browse opens the same picker,
 * which only fills the text box; nothing is saved until OK succeeds.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Gurock.SmartInspect;
using ReportingConfig.UI.Configuration;
using ReportingConfig.UI.Enums;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels;
using ReportingConfig.UI.Views.Windows;

namespace ReportingConfig.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for NorderiaReportGeneatorView.xaml
    /// </summary>
    public partial class NorderiaReportGeneatorView : Window
    {
        /// <summary>
        /// Holds the action the user was attempting; OK reads it to pick which command to rerun.
        /// </summary>
        private readonly AskForReportGeneratorArgs? args;
        public NorderiaReportGeneatorView(AskForReportGeneratorArgs args)
        {
            this.args = args;
            this.InitializeComponent();
        }

        private void BtnOk_OnClick(object? sender, RoutedEventArgs e)
        {
            // A typed path to a file that doesn't exist is never saved; it opens the picker
            // instead.
            if (File.Exists(FilePath.Text))
            {
                Configurator.SetConfigItem("ReportGenerator", FilePath.Text);

                this.Close();

                var locator = Application.Current.Resources["Locator"] as ViewModelLocator;

                // If the "Locator" resource is missing or isn't a ViewModelLocator, the path is
                // still saved and the window closed, but no command runs.
                if (locator is not null)
                {
                    // Each listed action runs exactly one command with a null parameter; any other
                    // action runs nothing.
                    switch (args.Action)
                    {
                        case NorderiaTaskAction.CREATE_MODIFY:
                            locator.TaskVM.SaveTaskCommand.Execute(null);
                            break;
                        case NorderiaTaskAction.GENERATE:
                            locator.ReportGenerationVM.GenerateReportCommand.Execute(null);
                            break;
                        case NorderiaTaskAction.GENERATE_HISTORICAL_OLD:
                            locator.HistoricalReportsVM.ExecuteTaskOldCommand.Execute(null);
                            break;
                        case NorderiaTaskAction.GENERATE_HISTORICAL_NEW:
                            locator.TaskExecSettingVM.ExecuteTaskWithNewDataCommand.Execute(null);
                            break;
                    }
                }
            }
            else
            {
                GetFile();
            }
        }

        private void BtnCancel_Click(object? sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BtnBrowse_OnClick(object? sender, RoutedEventArgs e)
        {
            this.GetFile();
        }

        private void GetFile()
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new();
            // The picker starts from the AppSettings "ReportGenerator" value, or empty when that
            // key is absent.
            openFileDialog.FileName = System.Configuration.ConfigurationManager.AppSettings["ReportGenerator"] ?? string.Empty;
            openFileDialog.DefaultExt = ".exe"; // Default file extension
            openFileDialog.Filter = "Executable (.exe)|*.exe"; // Filter files by extension
            var result = openFileDialog.ShowDialog();
            // ShowDialog returns a nullable bool, so cancelling or closing the picker leaves the
            // text box unchanged.
            if (result == true)
            {
                var filePath = openFileDialog.FileName;

                this.FilePath.Text = filePath;
            }
        }
    }
}

/*
 * Shows a report's details in an AvalonEdit SQL editor and a set of tabs, and reacts to report
 * selection changes sent over the MVVM Light messenger. The constructor loads syntax highlighting
 * from an .xshd file when it exists and registers for SelectedReportChangingArgs. Each such
 * message may switch the selected tab to match the new report's type.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using GalaSoft.MvvmLight.Messaging;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ReportingConfig.UI.MessengerArgs;

namespace ReportingConfig.UI.Views.UserControls
    {
        /// <summary>
        /// Interaction logic for ReportDetailsView.xaml
        /// </summary>
        public partial class ReportDetailsView : UserControl
        {
            

            public ReportDetailsView()
            {
                InitializeComponent();
                //Define syntax highlighting
                string path = Path.Combine(System.Environment.CurrentDirectory, "HighlightTextEditor\\SqlSyntax.xshd");
                // The path is resolved against the process working directory, so if the app starts
                // elsewhere the file is not found and this highlighting is not applied.
                if (File.Exists(path))
                {
                    using (StreamReader reader = new StreamReader(path))
                    using (XmlTextReader xmlTextReader = new XmlTextReader(reader))
                        textEditor.SyntaxHighlighting = HighlightingLoader.Load(xmlTextReader, HighlightingManager.Instance);
                }

                Messenger.Default.Register<SelectedReportChangingArgs>(this, OnSelectedReportChanging);
            }

            private void OnSelectedReportChanging(SelectedReportChangingArgs args)
            {
                // Tabs change only when a new report is selected and its type differs from the old
                // one, so moving between reports of the same type keeps the current tab.
                if (args.NewReport != null &&
                    (args.OldReport == null || args.OldReport.Type != args.NewReport.Type))
                {
                    // Removes non-alphanumeric characters and lowercases, so "Delete
                    // Customer-Data" becomes "deletecustomerdata" and selects the caller filters
                    // tab.
                    var type = Regex.Replace(args.NewReport.Type, @"[^a-zA-Z0-9]", "").ToLower();

                    if (type.Contains("retentionperiod"))
                        RetentionPeriodTab.IsSelected = true;
                    else if (type.Contains("deletecustomerdata") || type.Contains("deleteemployeedata"))
                        CallerFiltersTab.IsSelected = true;
                    else
                        GeneralTab.IsSelected = true;

                }
            }

            private void TextEditor_OnLostFocus(object sender, RoutedEventArgs e)
            {                         
                // Moves the caret back to the start of the text when the editor loses focus.
                if (sender is ICSharpCode.AvalonEdit.TextEditor)
                {                    
                    (sender as ICSharpCode.AvalonEdit.TextEditor).CaretOffset = 0;
                }
            }
    }
}

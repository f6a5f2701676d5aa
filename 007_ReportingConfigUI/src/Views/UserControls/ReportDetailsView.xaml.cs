/*
 * Sets up a report details panel. If an .xshd file is present, it loads SQL syntax highlighting
 * from that file into the panel's text editor. When the MVVM Light messenger reports that the
 * selected report is changing, it brings forward the tab suited to the new report's type.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ReportingConfig.UI.MessengerArgs;
using GalaSoft.MvvmLight.Messaging;

namespace ReportingConfig.UI.Views.UserControls
{
    /// <summary>
    /// Interaction logic for ReportDetailsView.xaml
    /// </summary>
    public partial class ReportDetailsView
    {
        public ReportDetailsView()
        {
            InitializeComponent();

            // The path is built from the process's current directory. If the file is missing, the
            // editor keeps its default highlighting.
            string sqlSyntaxFilename = Path.Combine(Environment.CurrentDirectory, @"HighlightTextEditor\SqlSyntax.xshd");
            if (File.Exists(sqlSyntaxFilename))
            {
                using (var reader = new StreamReader(sqlSyntaxFilename))
                {
                    using (var xmlReader = new XmlTextReader(reader))
                    {
                        textEditor.SyntaxHighlighting = HighlightingLoader.Load(xmlReader, HighlightingManager.Instance);
                    }
                }
            }

            Messenger.Default.Register<SelectedReportChangingArgs>(this, OnSelectedReportChanging);
        }

        private void OnSelectedReportChanging(SelectedReportChangingArgs args)
        {
            // Tabs switch only when the type differs from the previous report's, so moving between
            // reports of one type keeps the user's tab. A null new report changes nothing.
            if (args.NewReport != null && (args.OldReport == null || args.OldReport.Type != args.NewReport.Type))
            {
                // All non-alphanumeric characters are stripped before lowercasing, so "Delete
                // Customer-Data" becomes "deletecustomerdata" and matches below.
                var type = Regex.Replace(args.NewReport.Type, "[^a-zA-Z0-9]", "").ToLower();

                if (type.Contains("retentionperiod"))
                {
                    RetentionPeriodTab.IsSelected = true;
                }
                else if (type.Contains("deletecustomerdata") || type.Contains("deleteemployeedata"))
                {
                    CallerFiltersTab.IsSelected = true;
                }
                else
                {
                    GeneralTab.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Senders that are not a TextEditor are ignored.
        /// </summary>
        private void TextEditor_OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextEditor textEditorWithFocus)
            {
                textEditorWithFocus.CaretOffset = 0;
            }
        }
    }
}

/*
 * Code-behind for a window that lists report columns in a drag-enabled list view. The constructor
 * subscribes to messenger show and edit messages, and each opens the same ReportColumnView dialog
 * modally, owned by this window. It also attaches a custom drop handler to the list's drag manager
 * and a drag-enter handler to the list.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.ModelsAndContracts.Properties;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using WpfComponentsvaldaNo.ListViewPro;

namespace ReportingConfig.UI.Views.Windows
{
    /// <summary>
    ///     Interaction logic for ReportColumnsView.xaml
    /// </summary>
    public partial class ReportColumnsView
    {
        public ReportColumnsView()
        {
            InitializeComponent();
            // This window is the recipient for both registrations, and neither handler reads the
            // contents of the message it receives.
            Messenger.Default.Register<ReportColumnShowArgs>(this, OnReportColumnShow);
            Messenger.Default.Register<ReportColumnEditArgs>(this, OnReportColumnEdit);
            // Drops are handled through the list's DragManager event rather than the window's own
            // Drop event.
            ColumnLv.DragManager.ProcessDrop += CustomProcessDrop;
            ColumnLv.DragEnter += OnListViewDragEnter;
        }

        private void OnReportColumnEdit(ReportColumnEditArgs args)
        {
            // open edit report column dialog
            var dlg = new ReportColumnView() { Owner = this };
            // ShowDialog blocks until the dialog closes, and nothing from the edit args reaches
            // the dialog.
            dlg.ShowDialog();
        }

        /// <summary>
        ///     Listen for add column messages
        /// </summary>
        /// <param name="reportColumnArgs"></param>
        private void OnReportColumnShow(ReportColumnShowArgs reportColumnArgs)
        {
            // open report column dialog
            var dlg = new ReportColumnView() { Owner = this };
            dlg.ShowDialog();
        }

        /// <summary>
        /// If IsSorted is true, ClearSortProfile is called on the list before anything else; the
        /// effect is then set to Move whatever the drag source offers.
        /// </summary>
        public void OnListViewDragEnter(object sender, DragEventArgs e)
        {
            //// test if sort profiles are enabled
            if (IsSorted)
                ClearSortProfile(ColumnLv);
            e.Effects = DragDropEffects.Move;
        }

        public void Connect(int connectionId, object target)
        {
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

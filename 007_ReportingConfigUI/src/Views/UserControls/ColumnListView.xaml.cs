/*
 * Keeps the column list's sorting in step with the rest of the UI by clearing its sort profile
 * when a task is reloaded, when the selected task changes, and when a drag enters a sorted list.
 * The constructor registers the first two through the default messenger and attaches the drag
 * handlers.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.ModelsAndContracts;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using WpfComponentsvaldaNo.ListViewPro;

namespace ReportingConfig.UI.Views.UserControls
{
    /// <summary>
    /// Interaction logic for ColumnListView.xaml
    /// </summary>
    public partial class ColumnListView : BaseListView
    {
        public ColumnListView()
        {
            InitializeComponent();
            Messenger.Default.Register<ReloadTaskArgs>(this, OnReloadTask);
            Messenger.Default.Register<SelectedTaskChangedArgs>(this, OnSelectedTaskChanged);

            // The drag handlers are attached only if DraggableItems is already true when the
            // control is constructed.
            if (ColumnLv.DraggableItems)
            {
                ColumnLv.DragManager.ProcessDrop += CustomProcessDrop;
                ColumnLv.DragEnter += OnListViewDragEnter;
            }
        }

        #region COMMAND BEHAVIOURS

        public void OnListViewDragEnter(object sender, DragEventArgs e)
        {
            // A sorted list has its sort profile cleared as a drag enters, so any drop lands in an
            // unsorted order.
            if (IsSorted)
            {
                ClearSortProfile(ColumnLv);
            }
            // Move is offered on every drag enter, whether or not a sort was cleared.
            e.Effects = DragDropEffects.Move;
        }

        private void OnSelectedTaskChanged(SelectedTaskChangedArgs obj)
        {
            ClearSortProfile(ColumnLv);
        }

        private void OnReloadTask(ReloadTaskArgs obj)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnReloadTask");
            SiAuto.Main.LogMessage("Clear columns sorting/positioning...");
            // reset GridView columns sorting
            ClearSortProfile(ColumnLv);
            SiAuto.Main.LogMessage("Columns sorting/positioning has been cleared.");
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnReloadTask");
        }

        #endregion
    }
}

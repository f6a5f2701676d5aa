/*
 * Keeps each ColumnEntryViewModel's 1-based Position in step with the order shown in the column
 * list. The list's sort profile is cleared whenever a reload or task-change message arrives
 * through the default Messenger. After a sort, UpdateColumnsPositions rebuilds the bound
 * collection in sorted order, keeping the item that held Position 1 first. A drop moves or inserts
 * the item in the collection, shifts the Positions of the items between the old and new slots by
 * one, and gives the dropped item its new slot.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Gurock.SmartInspect;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;

namespace ReportingConfig.UI.Views.UserControls
{
    /// <summary>
    /// Interaction logic for ColumnListView.xaml
    /// </summary>
    public partial class ColumnListView
    {
        public ColumnListView()
        {
            InitializeComponent();
            Messenger.Default.Register<ReloadTaskArgs>(this, OnReloadTask);
            Messenger.Default.Register<SelectedTaskChangedArgs>(this, OnSelectedTaskChanged);
            // The drop and drag-enter handlers are attached only if the list allows dragging at
            // construction time.
            if (ColumnLv.DraggableItems)
            {
                ColumnLv.DragManager.ProcessDrop += CustomProcessDrop;
                ColumnLv.DragEnter += OnListViewDragEnter;
            }
        }

        public override void UpdateColumnsPositions(object sender, System.ComponentModel.ICollectionView dataSorted)
        {
            var sorteditemsList = dataSorted.Cast<ColumnEntryViewModel>().ToList();
            var source = (ObservableCollection<ColumnEntryViewModel>) ((ListView) sender).ItemsSource;
            ClearSortProfile(ColumnLv);
            // The Position 1 item is found before the collection is cleared, so it stays first
            // whatever the sort says; sorted B, A, C with A at Position 1 becomes A=1, B=2, C=3.
            var firstElementId = source.First(c => c.Position == 1).ColumnId;
            source.Clear();
            var firstItem = sorteditemsList.First(sle=>sle.ColumnId==firstElementId);
            firstItem.Position = 1;
            source.Add(firstItem);
            var sortedFilteredList = sorteditemsList.Where(sle => sle.ColumnId != firstElementId).ToList();
            var sortedValue = 2;
            foreach (var sle in sortedFilteredList)
            {
                sle.Position = sortedValue++;
                source.Add(sle);
            }
        }

        public void OnListViewDragEnter(object sender, DragEventArgs e)
        {
            if (IsSorted)
            {
                ClearSortProfile(ColumnLv);
            }
            e.Effects = DragDropEffects.Move;
        }

        public void CustomProcessDrop(object sender,
            WpfComponentsvaldaNo.ListViewPro.ProcessDropEventArgs<object> e)
        {
            if (e.OldIndex > -1)
            {
                e.ItemsSource.Move(e.OldIndex, e.NewIndex);
            }
            else
            {
                e.ItemsSource.Insert(e.NewIndex, e.DataItem);
            }
            ColumnLv.ItemsSource = e.ItemsSource;
            e.Effects = DragDropEffects.Move;
            // With an external drop OldIndex is -1, so oldPos lies past every item and every item
            // from newPos on counts as lying between the slots.
            var oldPos = e.OldIndex > -1 ? e.OldIndex + 1 : int.MaxValue;
            var newPos = e.NewIndex + 1;
            var viewmodelitems = e.ItemsSource.Cast<ColumnEntryViewModel>().ToList();
            // Positions are used rather than indices, and each range leaves out the dropped item's
            // old Position. Moving index 4 to index 1 gives oldPos 5 and newPos 2, so Positions 2
            // to 4 shift up by one. Moving index 1 to index 4 gives oldPos 2 and newPos 5, so
            // Positions 3 to 5 shift down by one.
            var toMove = newPos < oldPos ? viewmodelitems.Where(i => (i.Position >= newPos) && (i.Position < oldPos)).ToList() : viewmodelitems.Where(i => (i.Position <= newPos) && (i.Position > oldPos)).ToList();
            // When newPos equals oldPos, the second range is empty, so nothing shifts.
            if (newPos > oldPos)
            {
                foreach (var item in toMove)
                {
                    item.Position -= 1;
                }
            }
            else
            {
                foreach (var item in toMove)
                {
                    item.Position += 1;
                }
            }
            var data = e.DataItem as ColumnEntryViewModel;
            if (data != null)
            {
                // The dropped item takes the slot the others made room for, such as Position 2 in
                // the upward example.
                data.Position = newPos;
            }
        }

        private void OnSelectedTaskChanged(SelectedTaskChangedArgs obj)
        {
            ClearSortProfile(ColumnLv);
        }

        private void OnReloadTask(ReloadTaskArgs obj)
        {
            SiAuto.Main.EnterMethod(Level.Debug, this, "OnReloadTask");
            SiAuto.Main.LogMessage("Clear columns sorting/positioning...");
            ClearSortProfile(ColumnLv);
            SiAuto.Main.LogMessage("Columns sorting/positioning has been cleared.");
            SiAuto.Main.LeaveMethod(Level.Debug, this, "OnReloadTask");
        }
    }
}

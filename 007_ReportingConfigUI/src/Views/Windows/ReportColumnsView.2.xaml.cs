/*
 * Shows a report's columns in a drag-reorderable list where the entry at Position 1 stays first.
 * Header sorting and drag-and-drop both rewrite each entry's 1-based Position to match the list
 * order. Messenger requests to show or edit a column each open a modal ReportColumnView owned by
 * this window.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using ReportingConfig.UI.HelpClasses;
using ReportingConfig.UI.MessengerArgs;
using ReportingConfig.UI.ViewModels.ItemTemplates;
using WpfComponentsvaldaNo.ListViewPro;

namespace ReportingConfig.UI.Views.Windows
{
    public partial class ReportColumnsView : BaseWindow
    {
        public ReportColumnsView()
        {
            InitializeComponent();
            // Both registrations open the same ReportColumnView; neither handler reads its
            // message's contents.
            Messenger.Default.Register<ReportColumnShowArgs>(this, OnReportColumnShow);
            Messenger.Default.Register<ReportColumnEditArgs>(this, OnReportColumnEdit);
            ColumnLv.DragManager.ProcessDrop += CustomProcessDrop;
            ColumnLv.DragEnter += OnListViewDragEnter;
        }

        private void OnReportColumnEdit(ReportColumnEditArgs args)
        {
            var view = new ReportColumnView { Owner = this };
            view.ShowDialog();
        }

        private void OnReportColumnShow(ReportColumnShowArgs reportColumnArgs)
        {
            var view = new ReportColumnView { Owner = this };
            view.ShowDialog();
        }

        /// <summary>
        /// Rebuilds the bound collection in sorted order but keeps the Position-1 entry on top,
        /// then renumbers the rest from 2. Example: sorted order C, A, B with A at Position 1 gives
        /// A=1, C=2, B=3. The First calls throw if no entry has Position 1.
        /// </summary>
        public override void UpdateColumnsPositions(object sender, ICollectionView dataSorted)
        {
            // ToList copies the sorted view's items before the source collection is cleared below,
            // so the entries are not lost.
            List<ReportColumnEntryViewModel> sortedData = dataSorted.Cast<ReportColumnEntryViewModel>().ToList();
            var oldColumnData = (ObservableCollection<ReportColumnEntryViewModel>)((ListView)sender).ItemsSource;

            ClearSortProfile(ColumnLv);
            //remove first element because it must be always the first:
            int firstElementId = oldColumnData.First(c => c.Position == 1).ColumnId;
            // The same ObservableCollection instance is cleared and refilled rather than replaced,
            // so the ListView stays bound to it.
            oldColumnData.Clear();

            ReportColumnEntryViewModel firstElement = sortedData.First(sle => sle.ColumnId == firstElementId);
            firstElement.Position = 1;
            oldColumnData.Add(firstElement);

            List<ReportColumnEntryViewModel> others = sortedData.Where(sle => sle.ColumnId != firstElementId).ToList();
            int index = 2;
            foreach (ReportColumnEntryViewModel item in others)
            {
                item.Position = index++;
                oldColumnData.Add(item);
            }
        }

        /// <summary>
        /// Any active sort is cleared on drag enter, so drop indices line up with the underlying
        /// collection order.
        /// </summary>
        public void OnListViewDragEnter(object sender, DragEventArgs e)
        {
            if (IsSorted)
            {
                ClearSortProfile(ColumnLv);
            }
            e.Effects = DragDropEffects.Move;
        }

        public void CustomProcessDrop(object sender, ProcessDropEventArgs<object> e)
        {
            // A drop at index 0 is ignored, so no dragged item can take the first slot.
            if (e.NewIndex == 0)
            {
                return;
            }

            // OldIndex -1 means the item is not yet in the list, so it is inserted instead of
            // moved.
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

            // Positions are 1-based. For an inserted item, oldPos becomes the count after
            // insertion, so it is treated as if moved up from the end.
            int oldPos = e.OldIndex + 1;
            int newPos = e.NewIndex + 1;

            var dataArray = e.ItemsSource.Cast<ReportColumnEntryViewModel>().ToList();
            if (e.OldIndex < 0) oldPos = dataArray.Count;

            // The neighbours between the two positions shift by one toward the vacated slot.
            // Example: moving index 4 to 1 gives oldPos 5 and newPos 2, so Positions 2 to 4 become
            // 3 to 5. Moving index 1 to 3 gives oldPos 2 and newPos 4, so Positions 3 and 4 become
            // 2 and 3.
            var between = newPos < oldPos ? dataArray.Where(i => i.Position >= newPos && i.Position < oldPos).ToList() : dataArray.Where(i => i.Position <= newPos && i.Position > oldPos).ToList();
            
            if (newPos > oldPos)
            {
                foreach (var b in between)
                {
                    b.Position -= 1;
                }
            }
            else
            {
                foreach (var b in between)
                {
                    b.Position += 1;
                }
            }

            // The dragged item falls outside both ranges because its Position equals oldPos, so it
            // gets newPos only after its neighbours have shifted.
            var itemDraged = e.DataItem as ReportColumnEntryViewModel;
            if (itemDraged != null) itemDraged.Position = newPos;
        }

        public void Connect(int connectionId, object target)
        { }

        #region EventHandlers

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion
    }
}

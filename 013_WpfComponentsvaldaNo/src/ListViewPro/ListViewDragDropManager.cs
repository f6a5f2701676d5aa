using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfComponentsvaldaNo.ListViewPro
{
    /// <summary>
    /// Lets the user reorder a ListView's items by drag and drop. Without a ProcessDrop handler the
    /// dropped item is moved (or inserted) at the drop position.
    /// </summary>
    public class ListViewDragDropManager<T> where T : class
    {
        private const string DataFormat = "WpfComponentsvaldaNo.ListViewPro.DragItem";
        private readonly ListView listView;
        private Point dragStart;
        private object pressedItem;

        public ListViewDragDropManager(ListView listView)
        {
            this.listView = listView;
            listView.AllowDrop = true;
            listView.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            listView.PreviewMouseMove += OnPreviewMouseMove;
            listView.DragOver += OnDragOver;
            listView.Drop += OnDrop;
        }

        public event EventHandler<ProcessDropEventArgs<T>> ProcessDrop;

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            dragStart = e.GetPosition(listView);
            var container = FindItemContainer(e.OriginalSource as DependencyObject);
            pressedItem = container == null ? null : listView.ItemContainerGenerator.ItemFromContainer(container);
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (pressedItem == null || e.LeftButton != MouseButtonState.Pressed) return;
            var offset = e.GetPosition(listView) - dragStart;
            if (Math.Abs(offset.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(offset.Y) < SystemParameters.MinimumVerticalDragDistance) return;
            var item = pressedItem;
            pressedItem = null;
            DragDrop.DoDragDrop(listView, new DataObject(DataFormat, item), DragDropEffects.Move);
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effects = e.Data.GetDataPresent(DataFormat) ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            var dataItem = e.Data.GetData(DataFormat) as T;
            if (dataItem == null) return;
            var itemsSource = listView.ItemsSource as ObservableCollection<T>
                              ?? new ObservableCollection<T>(listView.Items.Cast<T>());
            var oldIndex = itemsSource.IndexOf(dataItem);
            var target = FindItemContainer(e.OriginalSource as DependencyObject);
            var newIndex = target == null
                ? itemsSource.Count - 1
                : listView.ItemContainerGenerator.IndexFromContainer(target);
            if (newIndex < 0 || (oldIndex == newIndex)) return;

            var args = new ProcessDropEventArgs<T>(itemsSource, dataItem, oldIndex, newIndex, e.AllowedEffects);
            var handler = ProcessDrop;
            if (handler != null)
            {
                handler(this, args);
            }
            else
            {
                if (oldIndex > -1)
                    itemsSource.Move(oldIndex, newIndex);
                else
                    itemsSource.Insert(newIndex, dataItem);
                args.Effects = DragDropEffects.Move;
            }
            e.Effects = args.Effects;
            e.Handled = true;
        }

        private static ListViewItem FindItemContainer(DependencyObject element)
        {
            while (element != null && !(element is ListViewItem))
            {
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return element as ListViewItem;
        }
    }
}

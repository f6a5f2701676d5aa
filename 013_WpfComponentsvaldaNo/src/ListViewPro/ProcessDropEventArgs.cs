using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace WpfComponentsvaldaNo.ListViewPro
{
    /// <summary>
    /// A drop on a ListViewvaldaNo: the list's items, the dropped item, where it was (-1 when it came
    /// from outside the list) and where it was dropped. The handler moves the item and sets Effects.
    /// </summary>
    public class ProcessDropEventArgs<T> : EventArgs where T : class
    {
        public ProcessDropEventArgs(ObservableCollection<T> itemsSource, T dataItem, int oldIndex, int newIndex,
            DragDropEffects allowedEffects)
        {
            ItemsSource = itemsSource;
            DataItem = dataItem;
            OldIndex = oldIndex;
            NewIndex = newIndex;
            AllowedEffects = allowedEffects;
        }

        public ObservableCollection<T> ItemsSource { get; private set; }

        public T DataItem { get; private set; }

        public int OldIndex { get; private set; }

        public int NewIndex { get; private set; }

        public DragDropEffects AllowedEffects { get; private set; }

        public DragDropEffects Effects { get; set; }
    }
}

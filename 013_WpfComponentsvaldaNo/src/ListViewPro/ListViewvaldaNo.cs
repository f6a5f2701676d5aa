using System.Windows.Controls;

namespace WpfComponentsvaldaNo.ListViewPro
{
    /// <summary>
    /// ListView whose items can be reordered by drag and drop (DraggableItems, on by default);
    /// DragManager.ProcessDrop lets the view decide how a drop moves the items.
    /// </summary>
    public class ListViewvaldaNo : ListView
    {
        private ListViewDragDropManager<object> dragManager;

        public ListViewvaldaNo()
        {
            DraggableItems = true;
        }

        public bool DraggableItems { get; set; }

        public ListViewDragDropManager<object> DragManager
        {
            get { return dragManager ?? (dragManager = new ListViewDragDropManager<object>(this)); }
        }
    }
}

/*
 * Adds click-to-sort to ListView columns inside a user control. A header click chooses a
 * direction, and Sort replaces the sort on the list's default collection view with that single
 * property. The clicked header then gets an up or down arrow template from application resources,
 * and the previous header loses its arrow. The last header and direction live in fields, so
 * clicking the same header again flips the order. After each sort, a virtual hook that is empty
 * here receives the list and its view.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Data;
using WpfComponentsvaldaNo.ProgressDialog;

namespace ReportingConfig.UI.HelpClasses
{
    public class BaseListView : UserControl
    {
        /// <summary>
        /// Set true by every header sort and set false only by ClearSortProfile.
        /// </summary>
        public bool IsSorted { get; set; }
        /// <summary>
        /// Header and direction of the last sort, used to toggle on repeated clicks; they are null
        /// and Ascending before the first sort.
        /// </summary>
        private GridViewColumnHeader lastHeaderClicked;
        private ListSortDirection lastDirection;

        public ViewModelBasevaldaNo ViewModel { get; set; }

        #region "Sorting"

        public void GridViewColumnHeaderClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            if (headerClicked != null && headerClicked.Role != GridViewColumnHeaderRole.Padding)
            {
                ListSortDirection direction;
                // A new header starts ascending, while the same header flips the last direction,
                // for example Ascending, then Descending, then Ascending.
                if (headerClicked != lastHeaderClicked)
                {
                    direction = ListSortDirection.Ascending;
                }
                else
                {
                    if (lastDirection == ListSortDirection.Ascending)
                    {
                        direction = ListSortDirection.Descending;
                    }
                    else
                    {
                        direction = ListSortDirection.Ascending;
                    }
                }
                // Columns without DisplayMemberBinding are not sortable; returning here keeps the
                // previous arrow and the remembered state.
                if (headerClicked.Column.DisplayMemberBinding == null) return;

                string sortBy = ((Binding)(headerClicked.Column.DisplayMemberBinding)).Path.Path;

                Sort(sortBy, direction, sender);

                if (direction == ListSortDirection.Ascending)
                {
                    headerClicked.Column.HeaderTemplate = Application.Current.Resources["HeaderTemplateArrowUp"] as DataTemplate;
                }
                else
                {
                    headerClicked.Column.HeaderTemplate = Application.Current.Resources["HeaderTemplateArrowDown"] as DataTemplate;
                }

                // Remove arrow from previously sorted header  
                if (lastHeaderClicked != null && lastHeaderClicked != headerClicked)
                {
                    lastHeaderClicked.Column.HeaderTemplate = null;
                }

                lastHeaderClicked = headerClicked;
                lastDirection = direction;
            }
        }

        public virtual void UpdateColumnsPositions(object sender, ICollectionView dataView)
        {
            //Override this method to save users position of columns
        }

        /// <summary>
        /// Leaves the arrow templates and the remembered header as they are, so a later click on
        /// that header still flips its last direction.
        /// </summary>
        public void ClearSortProfile(ListView list)
        {
            IsSorted = false;
            ICollectionView dataView = CollectionViewSource.GetDefaultView(list.ItemsSource);
            if (dataView == null) return;
            dataView.SortDescriptions.Clear();
        }

        private void Sort(string sortBy, ListSortDirection direction, object sender)
        {
            // sender must be the ListView; its default view is shared by every control bound to
            // the same ItemsSource, so those controls reorder too.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(((ListView)sender).ItemsSource);
            dataView.SortDescriptions.Clear();
            SortDescription sd = new SortDescription(sortBy, direction);
            dataView.SortDescriptions.Add(sd);
            dataView.Refresh();
            IsSorted = true;
            UpdateColumnsPositions(sender, dataView); // Save sort operation for current user            
        }
        #endregion
    }
}

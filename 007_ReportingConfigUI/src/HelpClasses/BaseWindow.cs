/*
 * Window base class that gives derived windows the same click-to-sort for ListView columns as the
 * list view control. It also pushes text box input to the binding source on every keystroke, and
 * shows and closes a progress dialog around background work. Sorting state lives in the
 * last-header and last-direction fields. The progress dialog reference is set by WorkStarted and
 * read by WorkEnded, so WorkStarted has to run first. WorkStarted creates the dialog through the
 * application dispatcher, so it can be raised from a worker thread.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Data;
using Microsoft.Win32;
using WpfComponentsvaldaNo.ProgressDialog;
using Microsoft.Win32.TaskScheduler;
using ReportingConfig.UI.MessengerArgs;

namespace ReportingConfig.UI.HelpClasses
{
    public class BaseWindow : Window
    {
        public bool IsSorted { get; set; }
        private GridViewColumnHeader lastHeaderClicked;
        private ListSortDirection lastDirection;
        /// <summary>
        /// Static, so one dialog reference is shared by every BaseWindow instance.
        /// </summary>
        public static TriggerEditDialog TredDialog { get; set; }

        public ProgressDialogvaldaNo ProgressDialog { get; set; }
        public ViewModelBasevaldaNo ViewModel { get; set; }
        #region "Sorting"
        public void GridViewColumnHeaderClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            if (headerClicked != null && headerClicked.Role != GridViewColumnHeaderRole.Padding)
            {
                ListSortDirection direction;
                // A new header starts ascending, and a repeated click on the same header flips the
                // last direction.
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
                // A column with no DisplayMemberBinding leaves the sort and the arrows untouched.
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

        /// <summary>
        /// TextBox.Text bindings normally update when focus is lost; this handler pushes each
        /// keystroke to the source and ignores boxes that have no Text binding.
        /// </summary>
        public void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = (TextBox)sender;
            var expression = textBox.GetBindingExpression(TextBox.TextProperty);

            if (expression != null)
                expression.UpdateSource();
        }

        /// <summary>
        /// Unlike BaseListView.ClearSortProfile, this leaves IsSorted unchanged and only removes
        /// the default view's sort descriptions.
        /// </summary>
        public void ClearSortProfile(ListView list)
        {
            ICollectionView dataView = CollectionViewSource.GetDefaultView(list.ItemsSource);
            if (dataView == null) return;
            dataView.SortDescriptions.Clear();
        }

        public virtual void UpdateColumnsPositions(object sender, ICollectionView dataView)
        {
            //Override this method to save users position of columns
        }

        #endregion

        #region "ProgressDialog"
        /// <summary>
        /// Closes the dialog stored by WorkStarted and re-enables the window; if WorkStarted never
        /// ran, ProgressDialog may still be null.
        /// </summary>
        public virtual void WorkEnded(object sender, System.EventArgs e)
        {
            ViewService.CloseProgressDialog(this, ProgressDialog);
            IsEnabled = true;
        }

        public virtual void WorkStarted(object sender, EventArgs e)
        {
            // Invoke is synchronous, so ProgressDialog is assigned before WorkStarted returns,
            // even when it is called off the UI thread.
            Application.Current.Dispatcher.Invoke(new System.Action(() => ProgressDialog = ViewService.ShowProgressDialog(this, ViewModel.ProgressDialogVm, true)), new object[0]);
        }
        #endregion

        private void Sort(string sortBy, ListSortDirection direction, object sender)
        {
            ICollectionView dataView = CollectionViewSource.GetDefaultView(((ListView)sender).ItemsSource);
            dataView.SortDescriptions.Clear();
            SortDescription sd = new SortDescription(sortBy, direction);
            dataView.SortDescriptions.Add(sd);
            dataView.Refresh();
            IsSorted = true;
            // Calls the override hook last, after IsSorted is set, and passes it the already
            // sorted view.
            UpdateColumnsPositions(sender, dataView); // Save sort operation for current user            
        }
        


    }
}

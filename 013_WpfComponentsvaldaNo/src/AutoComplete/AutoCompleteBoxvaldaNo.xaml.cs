/*
 * Lets the user enter several items in one text box, separated by ItemsSeparator, with suggestions
 * drawn from ItemsSource. The Text and ItemsSource properties copy their values into the inner
 * boxAutoComplete, and BoxAutoComplete_OnTextChanged copies the inner text back into Text. The
 * constructor hooks three inner events. Populating narrows the suggestions to entries that match
 * the segment being typed. TextFilter decides whether matches exist at all, and SelectionChanged
 * rebuilds the text with the picked entry as the last segment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WpfComponentsvaldaNo.AutoComplete
{
    /// <summary>
    /// Lógica de interacción para AutoCompleteBoxvaldaNo.xaml
    /// </summary>
    public partial class AutoCompleteBoxvaldaNo : UserControl
    {
        #region Properties

        /// <summary>
        /// Each new value is pushed into the inner box. Writing an equal value back from
        /// BoxAutoComplete_OnTextChanged does not raise the callback again, so the two stay in sync
        /// without looping.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text",
            typeof(string), typeof(AutoCompleteBoxvaldaNo),
            new PropertyMetadata(TextPropertyChanged));

        private static void TextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var autoComplete = d as AutoCompleteBoxvaldaNo;
            if (autoComplete != null)
            {
                autoComplete.boxAutoComplete.Text = (string)e.NewValue;
            }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
            typeof(IEnumerable), typeof(AutoCompleteBoxvaldaNo),
            new PropertyMetadata(ItemsSourcePropertyChanged));

        private static void ItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var autoComplete = d as AutoCompleteBoxvaldaNo;
            if (autoComplete != null)
            {
                autoComplete.boxAutoComplete.ItemsSource = (IEnumerable)e.NewValue;
            }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        /// <summary>
        /// Defaults to ";". The separator must be non-empty, because its first character is indexed
        /// when splitting and searching.
        /// </summary>
        public static readonly DependencyProperty ItemsSeparatorProperty = DependencyProperty.Register(
            "ItemsSeparator", typeof(string), typeof(AutoCompleteBoxvaldaNo), new PropertyMetadata(";"));


        public string ItemsSeparator
        {
            get { return (string)GetValue(ItemsSeparatorProperty); }
            set { SetValue(ItemsSeparatorProperty, value); }
        }
        #endregion

        #region Initialize

        public AutoCompleteBoxvaldaNo()
        {
            InitializeComponent();
            boxAutoComplete.TextFilter += Search;
            boxAutoComplete.SelectionChanged += SetSelectedText;
            boxAutoComplete.Populating += PopulatingSuggestions;
        }

        #endregion

        private void SetSelectedText(object sender, SelectionChangedEventArgs e)
        {
            // Only the first added item is used, and a selection that only removes items does
            // nothing.
            if ((e.AddedItems.Count <= 0)) return;
            var itemsSearched = boxAutoComplete.SearchText;
            var selectedItem = e.AddedItems[0].ToString();
            // An entry already chosen before the last separator is not appended again; clearing
            // the selection drops the duplicate pick.
            var chosenItems = itemsSearched.Split(ItemsSeparator[0]).Reverse().Skip(1).Select(s => s.Trim()).ToList();
            if (!chosenItems.Contains(selectedItem))
            {
                if (string.IsNullOrEmpty(itemsSearched))
                {
                    boxAutoComplete.Text = boxAutoComplete.Text + selectedItem;
                }
                else
                {
                    // The text before the last separator is kept, and the picked item replaces the
                    // last segment. For example, SearchText "Ana; Lu" with "Luis" picked gives
                    // "Ana" + ";" + " " + "Luis", which is "Ana; Luis". With no separator, text is
                    // empty and the pick replaces everything.
                    var text = itemsSearched.Contains(ItemsSeparator[0])
                        ? itemsSearched.Substring(0, itemsSearched.Length - itemsSearched.Substring((itemsSearched).LastIndexOf(ItemsSeparator[0])).Length)
                        : string.Empty;
                    boxAutoComplete.Text = string.IsNullOrEmpty(text) ? selectedItem : text + ItemsSeparator + " " + selectedItem;
                }
            }
            else
            {
                boxAutoComplete.SelectedItem = null;
            }
        }

        private void PopulatingSuggestions(object sender, PopulatingEventArgs e)
        {
            if (ItemsSource == null)
                return;

            var itemsSearched = boxAutoComplete.SearchText;
            // The filter is the trimmed segment after the last separator. For example, "Ana; Lu"
            // gives "Lu".
            var textToFilter = !itemsSearched.Contains(ItemsSeparator)
                ? itemsSearched
                : itemsSearched.Substring(itemsSearched.LastIndexOf(ItemsSeparator[0]) + 1).Trim();

            var itemsFilters = new List<string>();
            // Entries before the last separator are the ones already chosen; the last segment is
            // still being typed.
            var chosenItems = itemsSearched.Split(ItemsSeparator[0]).Reverse().Skip(1).Select(s => s.Trim()).ToList();
            // Every element of ItemsSource is cast to string, and matching uses a case-sensitive
            // StartsWith.
            foreach (string item in ItemsSource)
            {
                if (!chosenItems.Contains(item) && item.StartsWith(textToFilter))
                {
                    itemsFilters.Add(item);
                }
            }
            // Only the inner box's list is replaced with the filtered one. This control's
            // ItemsSource property still holds the full list for the next filtering pass.
            boxAutoComplete.ItemsSource = itemsFilters;
        }

        /// <summary>
        /// Used as TextFilter, this ignores item. It returns true for every candidate when any
        /// source entry starts with the trimmed last segment, and false for all of them otherwise.
        /// </summary>
        private bool Search(string search, string item)
        {
            if (ItemsSource == null) return false;
            if (search.Contains(ItemsSeparator))
            {
                // The recursion ends after one step, because the text after the last occurrence of
                // the separator's first character cannot contain the separator.
                search = search.Substring(search.LastIndexOf(ItemsSeparator[0]) + 1);
                return Search(search, item);
            }
            foreach (string itemRange in ItemsSource)
            {
                // Null and empty entries are skipped, since an empty entry would match any text.
                if (string.IsNullOrEmpty(itemRange)) continue;
                if (itemRange.StartsWith(search.Trim())) return true;
            }
            return false;
        }

        private void BoxAutoComplete_OnTextChanged(object sender, RoutedEventArgs e)
        {
            var comboBox = sender as AutoCompleteBox;
            if (comboBox != null) Text = comboBox.Text;
        }

       
    }
}

// Stand-in for System.Windows.Controls.AutoCompleteBox of the WPF Toolkit
// (System.Windows.Controls.Input.Toolkit, not served by any registry). 013's AutoCompleteBoxvaldaNo uses
// Text, SearchText, ItemsSource, SelectedItem, TextFilter and the Populating, SelectionChanged and
// TextChanged events: a text box whose typed text is offered the matching items of ItemsSource in a
// drop-down list.
using System;
using System.Collections;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace System.Windows.Controls
{
    /// <summary>
    /// Decides whether an item matches the search text.
    /// </summary>
    public delegate bool AutoCompleteFilterPredicate<T>(string search, T item);

    public delegate void PopulatingEventHandler(object sender, PopulatingEventArgs e);

    /// <summary>
    /// Raised before the drop-down is filled; Cancel stops the box from filling it.
    /// </summary>
    public class PopulatingEventArgs : RoutedEventArgs
    {
        public PopulatingEventArgs(string parameter)
        {
            Parameter = parameter;
        }

        public string Parameter { get; private set; }

        public bool Cancel { get; set; }
    }

    public class AutoCompleteBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text",
            typeof(string), typeof(AutoCompleteBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextPropertyChanged));

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
            typeof(IEnumerable), typeof(AutoCompleteBox), new PropertyMetadata(null, OnItemsSourcePropertyChanged));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem",
            typeof(object), typeof(AutoCompleteBox), new PropertyMetadata(null));

        public static readonly RoutedEvent TextChangedEvent = EventManager.RegisterRoutedEvent("TextChanged",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AutoCompleteBox));

        private readonly TextBox textBox = new TextBox();
        private readonly ListBox dropDown = new ListBox();
        private readonly Popup popup = new Popup();
        private readonly Grid root = new Grid();
        private bool updatingText;

        public AutoCompleteBox()
        {
            popup.PlacementTarget = textBox;
            popup.Placement = PlacementMode.Bottom;
            popup.StaysOpen = false;
            popup.Child = dropDown;
            dropDown.MaxHeight = 200;
            root.Children.Add(textBox);
            root.Children.Add(popup);
            AddVisualChild(root);
            AddLogicalChild(root);

            textBox.TextChanged += (s, e) => OnInnerTextChanged();
            textBox.PreviewKeyDown += OnTextBoxKeyDown;
            dropDown.MouseUp += (s, e) => CommitSelection();
            dropDown.KeyDown += (s, e) => { if (e.Key == Key.Enter) CommitSelection(); };
        }

        public event PopulatingEventHandler Populating;

        public event SelectionChangedEventHandler SelectionChanged;

        public event RoutedEventHandler TextChanged
        {
            add { AddHandler(TextChangedEvent, value); }
            remove { RemoveHandler(TextChangedEvent, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// The text the user typed, used to filter the items.
        /// </summary>
        public string SearchText { get; private set; } = string.Empty;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// Match rule for items; without one an item matches when it starts with the search text.
        /// </summary>
        public AutoCompleteFilterPredicate<string> TextFilter { get; set; }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Media.Visual GetVisualChild(int index)
        {
            return root;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            root.Measure(constraint);
            return root.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            root.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (AutoCompleteBox)d;
            var text = (string)e.NewValue ?? string.Empty;
            if (box.textBox.Text != text)
            {
                box.updatingText = true;
                box.textBox.Text = text;
                box.textBox.CaretIndex = text.Length;
                box.updatingText = false;
            }
            box.SearchText = text;
            box.RaiseEvent(new RoutedEventArgs(TextChangedEvent, box));
        }

        private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AutoCompleteBox)d).RefreshDropDown();
        }

        private void OnInnerTextChanged()
        {
            if (updatingText) return;
            Text = textBox.Text;
            var args = new PopulatingEventArgs(SearchText);
            var handler = Populating;
            if (handler != null) handler(this, args);
            if (!args.Cancel) RefreshDropDown();
        }

        private void RefreshDropDown()
        {
            if (string.IsNullOrEmpty(SearchText) || ItemsSource == null || !textBox.IsKeyboardFocusWithin)
            {
                popup.IsOpen = false;
                return;
            }
            var filter = TextFilter ?? ((search, item) => item.StartsWith(search, StringComparison.CurrentCultureIgnoreCase));
            var matches = ItemsSource.Cast<object>().Where(item => item != null && filter(SearchText, item.ToString())).ToList();
            dropDown.ItemsSource = matches;
            popup.IsOpen = matches.Count > 0;
        }

        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (!popup.IsOpen) return;
            if (e.Key == Key.Down)
            {
                dropDown.SelectedIndex = Math.Min(dropDown.SelectedIndex + 1, dropDown.Items.Count - 1);
                e.Handled = true;
            }
            else if (e.Key == Key.Up)
            {
                dropDown.SelectedIndex = Math.Max(dropDown.SelectedIndex - 1, 0);
                e.Handled = true;
            }
            else if (e.Key == Key.Enter)
            {
                CommitSelection();
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                popup.IsOpen = false;
                e.Handled = true;
            }
        }

        private void CommitSelection()
        {
            var item = dropDown.SelectedItem;
            popup.IsOpen = false;
            if (item == null) return;
            var removed = SelectedItem == null ? new object[0] : new[] { SelectedItem };
            SelectedItem = item;
            var handler = SelectionChanged;
            if (handler != null)
                handler(this, new SelectionChangedEventArgs(Selector.SelectionChangedEvent, removed, new[] { item }));
            textBox.Focus();
        }
    }
}

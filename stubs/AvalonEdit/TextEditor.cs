// Stand-in for ICSharpCode.AvalonEdit.TextEditor (AvalonEdit; no WPF build of it is served by the registry).
// ReportDetailsView.xaml places it (xmlns http://icsharpcode.net/sharpdevelop/avalonedit) for the report's
// custom SQL and sets SyntaxHighlighting and CaretOffset. This stand-in is a plain multi-line text box:
// it keeps the highlighting definition it is given but draws the text without colours.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ICSharpCode.AvalonEdit.Highlighting;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : TextBox
    {
        public static readonly DependencyProperty SyntaxHighlightingProperty = DependencyProperty.Register(
            "SyntaxHighlighting", typeof(IHighlightingDefinition), typeof(TextEditor));

        public TextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            TextWrapping = TextWrapping.NoWrap;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            FontFamily = new System.Windows.Media.FontFamily("Consolas");
        }

        public IHighlightingDefinition SyntaxHighlighting
        {
            get { return (IHighlightingDefinition)GetValue(SyntaxHighlightingProperty); }
            set { SetValue(SyntaxHighlightingProperty, value); }
        }

        /// <summary>
        /// Offset of the caret in the text (0 = before the first character).
        /// </summary>
        public int CaretOffset
        {
            get { return CaretIndex; }
            set { CaretIndex = value; }
        }
    }
}

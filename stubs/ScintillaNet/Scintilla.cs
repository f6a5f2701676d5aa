// Stand-in for ScintillaNET 2.x's Scintilla editor (namespace ScintillaNet, not served by any registry).
// Only the members the project calls: a plain multi-line text box that reports inserted and
// deleted text; the highlighting and margin settings are kept but not drawn.
namespace ScintillaNet
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class TextModifiedEventArgs : EventArgs
    {
        public TextModifiedEventArgs(int position, int length, string text)
        {
            Position = position;
            Length = length;
            Text = text;
        }

        public int Position { get; }
        public int Length { get; }
        public string Text { get; }
    }

    public class ConfigurationManager
    {
        public bool ClearMargins { get; set; }
        public bool ClearMarkers { get; set; }
        public bool ClearSnippets { get; set; }
        public bool ClearStyles { get; set; }
        public bool IsUserEnabled { get; set; }
        public string Language { get; set; }
    }

    public class Margin
    {
        public bool IsMarkerMargin { get; set; }
        public bool IsClickable { get; set; }
        public bool IsFoldMargin { get; set; }
        public int Width { get; set; }
    }

    public class MarginCollection
    {
        public Margin Margin1 { get; } = new Margin();
        public Margin Margin2 { get; } = new Margin();
    }

    public class Scintilla : TextBox, ISupportInitialize
    {
        private string previousText = string.Empty;

        public Scintilla()
        {
            Multiline = true;
            ScrollBars = ScrollBars.Both;
            AcceptsReturn = true;
            AcceptsTab = true;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ConfigurationManager ConfigurationManager { get; } = new ConfigurationManager();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MarginCollection Margins { get; } = new MarginCollection();

        public event EventHandler<TextModifiedEventArgs> TextInserted;
        public event EventHandler<TextModifiedEventArgs> TextDeleted;

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Reports a change as the text removed and the text inserted at the first differing position.</summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            string text = Text ?? string.Empty;
            int start = 0;
            while (start < previousText.Length && start < text.Length && previousText[start] == text[start]) start++;
            int endOld = previousText.Length, endNew = text.Length;
            while (endOld > start && endNew > start && previousText[endOld - 1] == text[endNew - 1]) { endOld--; endNew--; }
            string removed = previousText.Substring(start, endOld - start);
            string inserted = text.Substring(start, endNew - start);
            previousText = text;

            if (removed.Length > 0) TextDeleted?.Invoke(this, new TextModifiedEventArgs(start, removed.Length, removed));
            if (inserted.Length > 0) TextInserted?.Invoke(this, new TextModifiedEventArgs(start, inserted.Length, inserted));
        }
    }
}

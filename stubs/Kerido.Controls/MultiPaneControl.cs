// Stand-in for Kerido's MultiPaneControl (CodeProject WinForms control, not served by any registry).
// Only the members the project calls: a container of pages that shows the selected page alone.
namespace Kerido.Controls
{
    using System.Windows.Forms;

    public class MultiPaneControl : Control
    {
        private MultiPanePage selectedPage;

        public MultiPaneControl()
        {
            // The designer gives the control a transparent background.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        /// <summary>The page shown; every other page of the control is hidden.</summary>
        public MultiPanePage SelectedPage
        {
            get { return selectedPage; }
            set
            {
                selectedPage = value;
                foreach (Control page in Controls)
                    page.Visible = page == value;
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            e.Control.Dock = DockStyle.Fill;
            e.Control.Visible = e.Control == selectedPage;
        }
    }

    public class MultiPanePage : Panel
    {
    }
}

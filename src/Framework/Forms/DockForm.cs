using System.Windows.Forms;
using LORREVEX.Framework.WinFormsUI.Docking;

namespace LORREVEX.Framework.Forms
{
    /// <summary>
    /// A window that docks in the main form's dock panel.
    /// </summary>
    public class DockForm : LORREVEXForm, IDockContent
    {
        /// <summary>
        /// The panel hosting the window, null before it is shown.
        /// </summary>
        public DockPanel DockPanel { get; set; }

        /// <summary>
        /// Where the window is docked.
        /// </summary>
        public DockState DockState { get; set; }

        /// <summary>
        /// The window is shown as a dialog from the tools menu instead of docking.
        /// </summary>
        public virtual bool ShowModalFromToolsMenu
        {
            get { return false; }
        }

        /// <summary>
        /// Unique name of the window in a saved layout.
        /// </summary>
        public virtual string GetPersistString()
        {
            return GetType().ToString();
        }

        /// <summary>
        /// Shows the window in the area of the given pane.
        /// </summary>
        public void Show(DockPane pane, IDockContent before)
        {
            pane.DockPanel.ShowContent(this, pane.DockState);
        }

        /// <summary>
        /// Shows the window docked in the given area of the panel.
        /// </summary>
        public void Show(DockPanel dockPanel, DockState dockState)
        {
            dockPanel.ShowContent(this, dockState);
        }

        /// <summary>
        /// Takes the window off its pane; it keeps its place for the next Show.
        /// </summary>
        public new void Hide()
        {
            if (DockPanel != null)
            {
                DockPanel.HideContent(this);
            }
            else
            {
                base.Hide();
            }
        }

        public override void Deinitialize()
        {
            if (DockPanel != null)
            {
                DockPanel.RemoveContent(this);
            }
            base.Deinitialize();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A docked window is hidden, not closed, by its user.
            if (DockPanel != null && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}

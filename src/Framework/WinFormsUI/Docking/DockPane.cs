/*
 * Hosts forms as tabs of a TabControl for the docking panel. AddContent turns a form into a
 * borderless child that fills a new tab page, and RemoveContent takes it back out. Both then show
 * the pane and its splitter only while it has at least one tab. The context menu passes the
 * selected tab's form to DockPanel.ShowContent or HideContent. FloatWindow wraps one Float pane;
 * when it closes, it empties that pane and tells the panel to forget the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORREVEX.Framework.WinFormsUI.Docking
{
    /// <summary>
    /// A docked area: one tab per window. Its context menu moves the selected window to another
    /// area, floats or hides it.
    /// </summary>
    public class DockPane : TabControl
    {
        /// <summary>
        /// Icons are only ever appended, so each page's ImageIndex is the image's position at the
        /// moment it was added.
        /// </summary>
        private readonly ImageList icons = new ImageList();

        public DockPane(DockPanel dockPanel, DockState dockState)
        {
            DockPanel = dockPanel;
            DockState = dockState;
            ImageList = icons;
            Visible = false;
            ContextMenuStrip = new ContextMenuStrip();
            // Each item keeps its target state in Tag, which MoveItemClick casts back; Unknown and
            // Hidden are not offered.
            foreach (DockState target in new[] { DockState.Document, DockState.DockLeft, DockState.DockRight, DockState.DockTop, DockState.DockBottom, DockState.Float })
            {
                ToolStripItem item = ContextMenuStrip.Items.Add(target.ToString());
                item.Tag = target;
                item.Click += MoveItemClick;
            }
            ContextMenuStrip.Items.Add("Hide").Click += HideItemClick;
        }

        /// <summary>
        /// The panel the pane belongs to.
        /// </summary>
        public DockPanel DockPanel { get; private set; }

        /// <summary>
        /// The area of the pane.
        /// </summary>
        public DockState DockState { get; private set; }

        internal Splitter Splitter { get; set; }

        /// <summary>
        /// A hosted form's parent is its TabPage and that page's parent is the pane, so membership
        /// is checked two levels up.
        /// </summary>
        internal bool Contains(Form form)
        {
            return form.Parent != null && form.Parent.Parent == this;
        }

        internal void AddContent(Form form, bool showIcon)
        {
            TabPage page = new TabPage(form.Text);
            if (showIcon && form.Icon != null)
            {
                icons.Images.Add(form.Icon);
                page.ImageIndex = icons.Images.Count - 1;
            }
            // A form must stop being top-level before it can be added as a child control, or
            // Controls.Add rejects it.
            form.TopLevel = false;
            form.FormBorderStyle = FormBorderStyle.None;
            form.Dock = DockStyle.Fill;
            page.Controls.Add(form);
            TabPages.Add(page);
            // Show is needed because RemoveContent leaves a form invisible when it moves between
            // panes.
            form.Show();
            SelectedTab = page;
            UpdateVisibility();
        }

        internal void RemoveContent(Form form)
        {
            // Callers first find the form's pane through Contains, so its parent is a TabPage of
            // this pane.
            TabPage page = (TabPage)form.Parent;
            // The form is detached before the page is disposed, because disposing a control also
            // disposes its children.
            page.Controls.Remove(form);
            form.Visible = false;
            TabPages.Remove(page);
            page.Dispose();
            UpdateVisibility();
        }

        internal void SelectContent(Form form)
        {
            SelectedTab = (TabPage)form.Parent;
        }

        private void UpdateVisibility()
        {
            Visible = TabPages.Count > 0;
            if (Splitter != null)
            {
                Splitter.Visible = Visible;
            }
        }

        private IDockContent SelectedContent
        {
            get
            {
                if (SelectedTab == null || SelectedTab.Controls.Count == 0)
                {
                    return null;
                }
                // A form that is not an IDockContent gives null here, and the menu items then do
                // nothing.
                return SelectedTab.Controls[0] as IDockContent;
            }
        }

        private void MoveItemClick(object sender, EventArgs e)
        {
            IDockContent content = SelectedContent;
            if (content != null)
            {
                DockPanel.ShowContent(content, (DockState)((ToolStripItem)sender).Tag);
            }
        }

        private void HideItemClick(object sender, EventArgs e)
        {
            IDockContent content = SelectedContent;
            if (content != null)
            {
                DockPanel.HideContent(content);
            }
        }
    }

    /// <summary>
    /// A floating window holding one pane.
    /// </summary>
    public class FloatWindow : Form
    {
        private readonly DockPanel dockPanel;

        public FloatWindow(DockPanel dockPanel)
        {
            this.dockPanel = dockPanel;
            Pane = new DockPane(dockPanel, DockState.Float);
            Pane.Dock = DockStyle.Fill;
            Controls.Add(Pane);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Location = new Point(100, 100);
            Size = new Size(400, 300);
        }

        /// <summary>
        /// The pane of the window.
        /// </summary>
        public DockPane Pane { get; private set; }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing the window hides its windows; they stay on the panel and are not disposed.
            while (Pane.TabPages.Count > 0)
            {
                // Each call removes the first page, so the loop keeps taking index 0 until no tabs
                // remain; the page's only control is the hosted form.
                Pane.RemoveContent((Form)Pane.TabPages[0].Controls[0]);
            }
            dockPanel.CloseFloatWindow(this);
            base.OnFormClosing(e);
        }
    }
}

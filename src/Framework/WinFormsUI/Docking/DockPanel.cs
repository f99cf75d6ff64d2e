using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace LORREVEX.Framework.WinFormsUI.Docking
{
    /// <summary>
    /// Where a window is docked.
    /// </summary>
    public enum DockState
    {
        Unknown,
        Float,
        DockTop,
        DockLeft,
        DockBottom,
        DockRight,
        Document,
        Hidden
    }

    /// <summary>
    /// Gives the window for a persist string found in a saved layout, or null.
    /// </summary>
    public delegate IDockContent DeserializeDockContent(string persistString);

    /// <summary>
    /// A window the dock panel can host.
    /// </summary>
    public interface IDockContent
    {
        /// <summary>
        /// Unique name of the window in a saved layout.
        /// </summary>
        string GetPersistString();

        /// <summary>
        /// The panel hosting the window, null before it is shown.
        /// </summary>
        DockPanel DockPanel { get; set; }

        /// <summary>
        /// Where the window is docked.
        /// </summary>
        DockState DockState { get; set; }
    }

    /// <summary>
    /// A plain docking host: a document area in the middle and four docked areas around it, each a
    /// pane of tabs, and floating windows. The layout can be saved and loaded as XML.
    /// </summary>
    public class DockPanel : Panel
    {
        private readonly Dictionary<DockState, DockPane> panes = new Dictionary<DockState, DockPane>();
        private readonly List<FloatWindow> floatWindows = new List<FloatWindow>();
        private readonly List<IDockContent> contents = new List<IDockContent>();

        public DockPanel()
        {
            AddPane(DockState.Document, DockStyle.Fill, 0);
            AddPane(DockState.DockLeft, DockStyle.Left, 250);
            AddPane(DockState.DockRight, DockStyle.Right, 280);
            AddPane(DockState.DockBottom, DockStyle.Bottom, 180);
            AddPane(DockState.DockTop, DockStyle.Top, 150);
        }

        #region properties
        /// <summary>
        /// The docked panes.
        /// </summary>
        public IEnumerable<DockPane> Panes
        {
            get { return panes.Values; }
        }

        /// <summary>
        /// The floating windows.
        /// </summary>
        public IEnumerable<FloatWindow> FloatWindows
        {
            get { return floatWindows.ToArray(); }
        }

        /// <summary>
        /// Every window shown on the panel so far, visible or hidden.
        /// </summary>
        public IEnumerable<IDockContent> Contents
        {
            get { return contents.ToArray(); }
        }

        /// <summary>
        /// Tabs show the icon of their window.
        /// </summary>
        public bool ShowDocumentIcon { get; set; }
        #endregion

        #region show and hide
        /// <summary>
        /// Shows a window in the pane for the given state; Unknown and Hidden give the document area.
        /// </summary>
        public void ShowContent(IDockContent content, DockState dockState)
        {
            Form form = (Form)content;
            if (dockState == DockState.Unknown || dockState == DockState.Hidden)
            {
                dockState = DockState.Document;
            }
            DockPane pane = FindPane(form);
            if (pane != null && pane.DockState == dockState)
            {
                pane.SelectContent(form);
                return;
            }
            Remove(form);
            if (!contents.Contains(content))
            {
                contents.Add(content);
            }
            content.DockPanel = this;
            content.DockState = dockState;
            if (dockState == DockState.Float)
            {
                FloatWindow floatWindow = new FloatWindow(this);
                floatWindows.Add(floatWindow);
                floatWindow.Pane.AddContent(form, ShowDocumentIcon);
                floatWindow.Show(FindForm());
            }
            else
            {
                panes[dockState].AddContent(form, ShowDocumentIcon);
            }
        }

        /// <summary>
        /// Takes a window off its pane; it keeps its dock state for the next Show.
        /// </summary>
        public void HideContent(IDockContent content)
        {
            Remove((Form)content);
        }

        /// <summary>
        /// Takes a window off the panel for good, as when it is disposed.
        /// </summary>
        public void RemoveContent(IDockContent content)
        {
            Remove((Form)content);
            contents.Remove(content);
            content.DockPanel = null;
        }

        /// <summary>
        /// The window is shown in a pane.
        /// </summary>
        public bool IsShown(IDockContent content)
        {
            return FindPane((Form)content) != null;
        }

        internal void CloseFloatWindow(FloatWindow floatWindow)
        {
            floatWindows.Remove(floatWindow);
        }

        private DockPane FindPane(Form form)
        {
            foreach (DockPane pane in panes.Values)
            {
                if (pane.Contains(form))
                {
                    return pane;
                }
            }
            foreach (FloatWindow floatWindow in floatWindows)
            {
                if (floatWindow.Pane.Contains(form))
                {
                    return floatWindow.Pane;
                }
            }
            return null;
        }

        private void Remove(Form form)
        {
            DockPane pane = FindPane(form);
            if (pane != null)
            {
                pane.RemoveContent(form);
                FloatWindow floatWindow = pane.Parent as FloatWindow;
                if (floatWindow != null && pane.TabPages.Count == 0)
                {
                    floatWindows.Remove(floatWindow);
                    floatWindow.Close();
                }
            }
        }

        private void AddPane(DockState dockState, DockStyle dockStyle, int size)
        {
            DockPane pane = new DockPane(this, dockState);
            pane.Dock = dockStyle;
            if (dockStyle == DockStyle.Fill)
            {
                Controls.Add(pane);
            }
            else
            {
                pane.Size = new Size(size, size);
                Splitter splitter = new Splitter();
                splitter.Dock = dockStyle;
                splitter.Visible = false;
                pane.Splitter = splitter;
                Controls.Add(splitter);
                Controls.Add(pane);
            }
            panes[dockState] = pane;
        }
        #endregion

        #region layout
        /// <summary>
        /// Writes the layout: each window's persist string, state and visibility, and the size of
        /// each docked area.
        /// </summary>
        public void SaveAsXml(Stream stream)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartElement("DockPanel");
                foreach (DockPane pane in panes.Values)
                {
                    if (pane.DockState != DockState.Document)
                    {
                        writer.WriteStartElement("Pane");
                        writer.WriteAttributeString("DockState", pane.DockState.ToString());
                        bool horizontal = pane.DockState == DockState.DockTop || pane.DockState == DockState.DockBottom;
                        writer.WriteAttributeString("Size", (horizontal ? pane.Height : pane.Width).ToString());
                        writer.WriteEndElement();
                    }
                }
                foreach (IDockContent content in contents)
                {
                    writer.WriteStartElement("Content");
                    writer.WriteAttributeString("PersistString", content.GetPersistString());
                    writer.WriteAttributeString("DockState", content.DockState.ToString());
                    writer.WriteAttributeString("IsHidden", (!IsShown(content)).ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads a layout written by <see cref="SaveAsXml"/> and shows each window it names that
        /// the delegate finds.
        /// </summary>
        public void LoadFromXml(Stream stream, DeserializeDockContent deserializeContent)
        {
            XmlDocument document = new XmlDocument();
            document.Load(stream);
            foreach (XmlElement element in document.DocumentElement.SelectNodes("Pane"))
            {
                DockState dockState = (DockState)Enum.Parse(typeof(DockState), element.GetAttribute("DockState"));
                int size = Convert.ToInt32(element.GetAttribute("Size"));
                if (dockState == DockState.DockTop || dockState == DockState.DockBottom)
                {
                    panes[dockState].Height = size;
                }
                else
                {
                    panes[dockState].Width = size;
                }
            }
            foreach (XmlElement element in document.DocumentElement.SelectNodes("Content"))
            {
                IDockContent content = deserializeContent(element.GetAttribute("PersistString"));
                if (content != null)
                {
                    DockState dockState = (DockState)Enum.Parse(typeof(DockState), element.GetAttribute("DockState"));
                    if (Convert.ToBoolean(element.GetAttribute("IsHidden")))
                    {
                        HideContent(content);
                        content.DockState = dockState;
                    }
                    else
                    {
                        ShowContent(content, dockState);
                    }
                }
            }
        }
        #endregion
    }
}

/*
 * Shows log lines as rows of time, level, source and message, newest at the bottom, keeping only
 * the latest ones. Add can be called from any thread and hands itself to the window's thread.
 */
using System.Windows.Forms;
using LORREVEX.Framework.Forms;

namespace LORREVEX.Framework.Logger
{
    /// <summary>
    /// The log window: the latest log lines, newest last.
    /// </summary>
    public class LogMonitor : DockForm
    {
        private const int MaximumLines = 1000;
        private ListView listView;

        public LogMonitor(string monitorName)
        {
            InitializeComponent();
            Text = "Logger";
            MonitorName = monitorName;
        }

        /// <summary>
        /// Name of the program instance the log belongs to.
        /// </summary>
        public string MonitorName { get; private set; }

        /// <summary>
        /// The lines shown.
        /// </summary>
        public ListView.ListViewItemCollection Lines
        {
            get { return listView.Items; }
        }

        /// <summary>
        /// Adds a line; from another thread it is passed to the window's thread.
        /// </summary>
        public void Add(LogEventArgs line)
        {
            // A line that arrives after the window is closed is dropped.
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                // BeginInvoke returns without waiting, so the logging thread is not held up by the
                // window. The queued call runs Add again on the window's thread.
                BeginInvoke(new System.Action<LogEventArgs>(Add), line);
                return;
            }
            ListViewItem item = new ListViewItem(new[] { line.Time.ToString("HH:mm:ss.fff"), line.Level.ToString(), line.Source, line.Message });
            listView.Items.Add(item);
            while (listView.Items.Count > MaximumLines)
            {
                listView.Items.RemoveAt(0);
            }
            if (Visible)
            {
                item.EnsureVisible();
            }
        }

        private void InitializeComponent()
        {
            listView = new ListView();
            SuspendLayout();
            listView.Dock = DockStyle.Fill;
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.Columns.Add("Time", 90);
            listView.Columns.Add("Level", 90);
            listView.Columns.Add("Source", 200);
            listView.Columns.Add("Message", 400);
            listView.Name = "listView";
            ClientSize = new System.Drawing.Size(600, 200);
            Controls.Add(listView);
            Name = "LogMonitor";
            ResumeLayout(false);
        }
    }
}

using System;
using System.Windows.Forms;
using LORREVEX.Framework.Options;

namespace LORREVEX.Framework.Forms
{
    /// <summary>
    /// The trace window: the line traffic of every line, up to the trace level of the options.
    /// </summary>
    public class Trace : DockForm
    {
        private readonly TraceOptions traceOptions;
        private ListView listView;

        public Trace(Logger.Logger logger, TraceOptions traceOptions, MainForm mainForm)
        {
            this.traceOptions = traceOptions;
            InitializeComponent();
        }

        /// <summary>
        /// The lines shown.
        /// </summary>
        public ListView.ListViewItemCollection Lines
        {
            get { return listView.Items; }
        }

        /// <summary>
        /// Traces a message when its level is at most the level of the options.
        /// </summary>
        /// <param name="traceLevel">Level of the message.</param>
        /// <param name="source">The line.</param>
        /// <param name="type">Kind, e.g. Write or Read.</param>
        /// <param name="data">The message.</param>
        /// <param name="comment">Its comment.</param>
        public void Write(TraceLevel traceLevel, string source, string type, string data, string comment)
        {
            if (traceLevel > traceOptions.TraceLevel || IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action<TraceLevel, string, string, string, string>(Write), traceLevel, source, type, data, comment);
                return;
            }
            listView.Items.Add(new ListViewItem(new[] { DateTime.Now.ToString("HH:mm:ss.fff"), source, type, data, comment }));
            while (listView.Items.Count > 1000)
            {
                listView.Items.RemoveAt(0);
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
            listView.Columns.Add("Line", 120);
            listView.Columns.Add("Type", 60);
            listView.Columns.Add("Data", 250);
            listView.Columns.Add("Comment", 200);
            listView.Name = "listView";
            ClientSize = new System.Drawing.Size(600, 200);
            Controls.Add(listView);
            Name = "Trace";
            Text = "Trace";
            ResumeLayout(false);
        }
    }
}

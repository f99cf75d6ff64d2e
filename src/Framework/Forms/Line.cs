using System;
using System.Drawing;
using System.Windows.Forms;
using LORREVEX.Framework.Options;

namespace LORREVEX.Framework.Forms
{
    /// <summary>
    /// The communication window of a device: opens and closes its line, writes and reads messages
    /// and logs each of them in its window and in the trace. This plain line sends nothing and
    /// answers empty; the lines of real ports override the port methods.
    /// </summary>
    public class Line : Card
    {
        private readonly string[] columnTitles = { "Time", "Type", "Data", "Comment" };

        #region constructors
        public Line()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates a line with the standard log columns.
        /// </summary>
        public Line(Logger.Logger logger, Trace trace, string title, LineOptions lineOptions, int instance)
            : this(logger, trace, title, lineOptions, instance, false, "", false, "Type", new string[] { }, false, "Type2", new string[] { }, false, "", false, "", false, "", new[] { "Time", "Type", "Data", "Comment" }, new[] { 60, 60, 180, 120 }, false, false, true, false, "", false, false, true)
        {
        }

        /// <summary>
        /// Creates a line whose log has the given column titles and widths; with AutoOpen it opens
        /// at once.
        /// </summary>
        public Line(Logger.Logger logger, Trace trace, string title, LineOptions lineOptions, int instance, bool p6, string p7, bool p8, string p9, string[] p10, bool p11, string p12, string[] p13, bool p14, string p15, bool p16, string p17, bool p18, string p19, string[] columnTitles, int[] columnWidths, bool p22, bool p23, bool p24, bool p25, string p26, bool p27, bool p28, bool p29)
            : base(logger, trace, title, instance, lineOptions)
        {
            this.columnTitles = columnTitles;
            Initialize(lineOptions, columnWidths);
        }

        /// <summary>
        /// Creates a line that works with the script engine; with AutoOpen it opens at once.
        /// </summary>
        public Line(Logger.Logger logger, Trace trace, string title, LineOptions lineOptions, int instance, bool p6, string p7, bool p8, string p9, string[] p10, bool p11, string p12, string[] p13, bool p14, string p15, bool p16, string p17, bool p18, string p19, string[] columnTitles, int[] columnWidths, bool p22, bool p23, bool p24, bool p25, string p26, bool p27, bool p28, bool p29, ScriptEngine scriptEngine)
            : base(logger, trace, title, instance, lineOptions)
        {
            this.columnTitles = columnTitles;
            ScriptEngine = scriptEngine;
            Initialize(lineOptions, columnWidths);
        }

        private void Initialize(LineOptions lineOptions, int[] columnWidths)
        {
            LineOptions = lineOptions;
            InitializeComponent();
            for (int i = 0; i < columnTitles.Length; i++)
            {
                logListView.Columns.Add(columnTitles[i], columnWidths[i]);
            }
            if (lineOptions.AutoOpen && IsActive())
            {
                try
                {
                    OpenPort(false);
                }
                catch (Exception e)
                {
                    AddLogLine(e.Message);
                    Logger.Log(GetType().ToString(), LogLevel.Error, e);
                }
            }
            EnableButtons();
        }
        #endregion

        #region properties
        public LineOptions LineOptions { get; private set; }

        public ScriptEngine ScriptEngine { get; private set; }

        /// <summary>
        /// The lines of the window's log.
        /// </summary>
        public ListView.ListViewItemCollection LogLines
        {
            get { return logListView.Items; }
        }
        #endregion

        #region events
        /// <summary>
        /// The user opened the line in its window.
        /// </summary>
        public event EventHandler OnUserOpen;

        /// <summary>
        /// The user closed the line in its window.
        /// </summary>
        public event EventHandler OnUserClose;
        #endregion

        #region port
        /// <summary>
        /// The line may send.
        /// </summary>
        public bool IsActive()
        {
            return LineOptions != null && LineOptions.IsActive();
        }

        public virtual void OpenPort(bool forceReconnect)
        {
            EnableButtons();
        }

        public virtual void ClosePort()
        {
            EnableButtons();
        }

        public virtual bool IsOpen()
        {
            return false;
        }

        /// <summary>
        /// Writes a message.
        /// </summary>
        /// <param name="traceLevel">Trace level of the message.</param>
        /// <param name="name">Name of the message.</param>
        /// <param name="message">The message.</param>
        /// <param name="comment">Comment logged with it.</param>
        /// <param name="writeTimeout">Timeout in ms, 0 for the line's.</param>
        /// <param name="endOfString">Terminator, empty for the line's.</param>
        /// <returns>Empty.</returns>
        public virtual string PortWrite(TraceLevel traceLevel, string name, string message, string comment, int writeTimeout, string endOfString)
        {
            return string.Empty;
        }

        /// <summary>
        /// Writes a message with the line's timeout and terminator.
        /// </summary>
        public string PortWrite(TraceLevel traceLevel, string name, string message, string comment)
        {
            return PortWrite(traceLevel, name, message, comment, 0, string.Empty);
        }

        /// <summary>
        /// Reads a reply.
        /// </summary>
        /// <param name="traceLevel">Trace level of the reply.</param>
        /// <param name="name">Name of the reply.</param>
        /// <param name="comment">Comment logged with it.</param>
        /// <param name="readTimeout">Timeout in ms, 0 for the line's.</param>
        /// <param name="count">Number of characters to read, 0 to read up to the terminator.</param>
        /// <param name="endOfString">Terminator, empty for the line's.</param>
        /// <param name="throwTimeoutException">A timeout throws instead of giving what was read.</param>
        /// <param name="messageType">Kind of the reply.</param>
        /// <returns>The reply without its terminator.</returns>
        public virtual string PortRead(TraceLevel traceLevel, string name, string comment, int readTimeout, int count, string endOfString, bool throwTimeoutException, string messageType)
        {
            return string.Empty;
        }

        /// <summary>
        /// Reads a reply up to the line's terminator, with its timeout.
        /// </summary>
        public string PortRead(TraceLevel traceLevel, string name, string comment)
        {
            return PortRead(traceLevel, name, comment, 0, 0, string.Empty, true, string.Empty);
        }

        /// <summary>
        /// Clears the device's input and output.
        /// </summary>
        public virtual void Clear()
        {
        }

        public virtual bool DataAvailable()
        {
            return false;
        }

        public virtual int BytesAvailable()
        {
            return 0;
        }

        public override void Deinitialize()
        {
            try
            {
                ClosePort();
            }
            catch (Exception e)
            {
                Logger.Log(GetType().ToString(), LogLevel.Error, e);
            }
            base.Deinitialize();
        }
        #endregion

        #region window
        /// <summary>
        /// Shows the port state.
        /// </summary>
        protected virtual void UpdateStatus()
        {
            infoTextBox.Text = IsOpen() ? "Port open" : IsActive() ? "Port closed" : "Port not active";
        }

        /// <summary>
        /// Enables open or close as the port state allows and shows the state.
        /// </summary>
        protected void EnableButtons()
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action(EnableButtons));
                return;
            }
            openButton.Enabled = IsActive() && !IsOpen();
            closeButton.Enabled = IsActive() && IsOpen();
            UpdateStatus();
        }

        /// <summary>
        /// Logs a message written or read.
        /// </summary>
        protected void Logging(TraceLevel traceLevel, string message, bool b, bool isWrite, string comment)
        {
            Logging(traceLevel, message, isWrite ? "Write" : "Read", comment, isWrite ? Color.Blue : Color.Green, b);
        }

        /// <summary>
        /// Logs a line of the given type and colour.
        /// </summary>
        protected void Logging(TraceLevel traceLevel, string message, string type, string comment, Color color, bool b)
        {
            if (Trace != null)
            {
                Trace.Write(traceLevel, Text, type, message, comment);
            }
            AddLine(type, message, comment, color);
        }

        /// <summary>
        /// Logs a note, e.g. an error, in the window.
        /// </summary>
        protected void AddLogLine(string text)
        {
            AddLine("Info", text, string.Empty, Color.Red);
        }

        private void AddLine(string type, string data, string comment, Color color)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string, string, string, Color>(AddLine), type, data, comment, color);
                return;
            }
            string[] cells = new string[columnTitles.Length];
            for (int i = 0; i < cells.Length; i++)
            {
                switch (columnTitles[i])
                {
                    case "Time": cells[i] = DateTime.Now.ToString("HH:mm:ss.fff"); break;
                    case "Type": cells[i] = type; break;
                    case "Data": cells[i] = data; break;
                    case "Comment": cells[i] = comment; break;
                    default: cells[i] = string.Empty; break;
                }
            }
            ListViewItem item = new ListViewItem(cells);
            item.ForeColor = color;
            logListView.Items.Add(item);
            while (logListView.Items.Count > 1000)
            {
                logListView.Items.RemoveAt(0);
            }
        }

        private void OpenButtonClick(object sender, EventArgs e)
        {
            try
            {
                OpenPort(false);
                if (OnUserOpen != null)
                {
                    OnUserOpen(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                AddLogLine(ex.Message);
                Logger.Log(GetType().ToString(), LogLevel.Error, ex);
            }
            EnableButtons();
        }

        private void CloseButtonClick(object sender, EventArgs e)
        {
            try
            {
                ClosePort();
                if (OnUserClose != null)
                {
                    OnUserClose(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                AddLogLine(ex.Message);
                Logger.Log(GetType().ToString(), LogLevel.Error, ex);
            }
            EnableButtons();
        }
        #endregion

        #region designer
        protected TextBox infoTextBox;
        private Button openButton;
        private Button closeButton;
        private Panel topPanel;
        private ListView logListView;

        private void InitializeComponent()
        {
            topPanel = new Panel();
            openButton = new Button();
            closeButton = new Button();
            infoTextBox = new TextBox();
            logListView = new ListView();
            topPanel.SuspendLayout();
            SuspendLayout();
            // 
            // topPanel
            // 
            topPanel.Controls.Add(infoTextBox);
            topPanel.Controls.Add(closeButton);
            topPanel.Controls.Add(openButton);
            topPanel.Dock = DockStyle.Top;
            topPanel.Height = 30;
            topPanel.Name = "topPanel";
            // 
            // openButton
            // 
            openButton.Location = new Point(4, 4);
            openButton.Name = "openButton";
            openButton.Size = new Size(75, 23);
            openButton.Text = "Open";
            openButton.Click += OpenButtonClick;
            // 
            // closeButton
            // 
            closeButton.Location = new Point(83, 4);
            closeButton.Name = "closeButton";
            closeButton.Size = new Size(75, 23);
            closeButton.Text = "Close";
            closeButton.Click += CloseButtonClick;
            // 
            // infoTextBox
            // 
            infoTextBox.Location = new Point(162, 5);
            infoTextBox.Name = "infoTextBox";
            infoTextBox.ReadOnly = true;
            infoTextBox.Size = new Size(150, 20);
            // 
            // logListView
            // 
            logListView.Dock = DockStyle.Fill;
            logListView.FullRowSelect = true;
            logListView.Name = "logListView";
            logListView.View = View.Details;
            // 
            // Line
            // 
            ClientSize = new Size(480, 200);
            Controls.Add(logListView);
            Controls.Add(topPanel);
            Name = "Line";
            topPanel.ResumeLayout(false);
            topPanel.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
    }
}

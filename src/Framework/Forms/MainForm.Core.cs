using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Text;
using System.Windows.Forms;
using LORREVEX.Framework.Logger;
using LORREVEX.Framework.Options;
using LORREVEX.Framework.WinFormsUI.Docking;

namespace LORREVEX.Framework.Forms
{
    public partial class MainForm
    {
        #region fields
        private const string SetupFileName = "Setup.xml";
        private TcpChannel tcpChannel;
        private IpcChannel ipcChannel;
        private readonly List<ToolStripMenuItem> additionalUserScreenMainMenus = new List<ToolStripMenuItem>();
        private readonly List<Designer> designers = new List<Designer>();
        private readonly List<PersistentValue> globalVariableList = new List<PersistentValue>();
        private bool ignoreChanges;
        private UserLevel userLevel;
        private List<string> eventList = new List<string>();
        private string currentPreset = string.Empty;
        #endregion

        #region constructors
        public MainForm()
        {
            LORREVEXForms = new List<LORREVEXForm>();
            DesignerUserControls = new List<Type> { typeof(Controls.LORREVEXButton), typeof(Controls.LORREVEXCheckBox), typeof(Controls.LORREVEXTextBox), typeof(Controls.LORREVEXNumericUpDown), typeof(Controls.LORREVEXComboBox), typeof(Controls.LORREVEXRadioButton) };
            InitializeComponent();
        }

        public MainForm(Program program)
            : this()
        {
            Program = program;
            Text = AssemblyTitle;
            int index = 0;
            foreach (Preset preset in program.Presets)
            {
                ToolStripItem item;
                if (preset.Setup == null)
                {
                    item = new ToolStripSeparator();
                }
                else
                {
                    item = new ToolStripMenuItem(preset.Name);
                    item.Tag = preset;
                    item.Click += PresetToolStripMenuItemClick;
                }
                presetsToolStripMenuItem.DropDownItems.Insert(index++, item);
            }
        }
        #endregion

        #region properties
        public Program Program { get; private set; }

        public OptionsData Options { get; private set; }

        public Logger.Logger Logger { get; set; }

        public Trace Trace { get; set; }

        public ScriptEngine ScriptEngine { get; set; }

        /// <summary>
        /// Title of the program's assembly.
        /// </summary>
        public string AssemblyTitle
        {
            get
            {
                Assembly assembly = GetType().Assembly;
                object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length > 0 && ((AssemblyTitleAttribute)attributes[0]).Title != string.Empty)
                {
                    return ((AssemblyTitleAttribute)attributes[0]).Title;
                }
                return assembly.GetName().Name;
            }
        }

        /// <summary>
        /// The report runtime is initialised, so report views can be offered.
        /// </summary>
        public bool HasReportData
        {
            get { return ForceInitFastReportRunTime; }
        }

        /// <summary>
        /// The program offers logic designers.
        /// </summary>
        public bool SupportLogicDesigner
        {
            get { return true; }
        }

        /// <summary>
        /// Initialise the report runtime at start.
        /// </summary>
        public bool ForceInitFastReportRunTime { get; set; }

        /// <summary>
        /// Tabs of docked windows show their icon.
        /// </summary>
        public bool ShowDocumentIcon
        {
            get { return dockPanel.ShowDocumentIcon; }
            set { dockPanel.ShowDocumentIcon = value; }
        }

        /// <summary>
        /// All windows of the current setup.
        /// </summary>
        public List<LORREVEXForm> LORREVEXForms { get; private set; }

        public bool IsInitialized { get; set; }

        public bool IsClosed { get; set; }

        public TestMode TestMode { get; set; }

        public ReportView[] ReportView { get; set; }

        public LogicDesigner[] LogicDesigners { get; set; }

        public LogicDesignersOverview LogicDesignersOverview { get; set; }

        public StatusLight StatusLight { get; set; }

        public VirtualInterface VirtualInterface { get; set; }

        public GlobalVariables GlobalVariables { get; set; }

        public InterfaceHelp InterfaceHelp { get; set; }

        public UserScreen[] UserScreen { get; set; }

        public ToolStripMenuItem DesignerToolStripMenuItem { get; set; }

        /// <summary>
        /// Control types offered by the user screen designer.
        /// </summary>
        public List<Type> DesignerUserControls { get; private set; }

        /// <summary>
        /// The dock panel of the windows.
        /// </summary>
        public DockPanel DockPanel
        {
            get { return dockPanel; }
        }
        #endregion

        #region setup
        /// <summary>
        /// Loads the setup named on the command line, else the one saved at the last end, else the
        /// first preset, and builds the windows. A setup that can't be read is logged and the first
        /// preset used instead.
        /// </summary>
        public void LoadStartUpSetup()
        {
            string error = null;
            string setup = null;
            try
            {
                string file = Program.StartUpSetup;
                if (file != string.Empty)
                {
                    setup = File.ReadAllText(Path.IsPathRooted(file) ? file : Path.Combine(Program.DataPath, file));
                }
                else if (File.Exists(Path.Combine(Program.DataPath, SetupFileName)))
                {
                    setup = File.ReadAllText(Path.Combine(Program.DataPath, SetupFileName));
                }
                if (setup != null)
                {
                    LoadSetup(setup);
                    return;
                }
            }
            catch (Exception e)
            {
                error = "Can't load setup: " + e.Message;
            }
            currentPreset = Program.Presets[0].Name;
            LoadSetup(Program.Presets[0].Setup);
            if (error != null)
            {
                Logger.Log(GetType().ToString(), LogLevel.Error, error);
            }
        }

        /// <summary>
        /// Replaces the current setup: the windows are torn down and built anew for it.
        /// </summary>
        /// <param name="setup">Setup text.</param>
        public void LoadSetup(string setup)
        {
            OptionsData options = (OptionsData)OptionsBase.LoadFromString(setup, Program.OptionsType);
            if (IsInitialized)
            {
                DeinitializeForms();
                WaitForReleasedWindows();
            }
            Options = options;
            RemotingInterface.MainForm = this;
            PreInitializeForms();
            InitReportView();
            InitRemoting();
            InitializeForms();
            RegisterVirtualInterface();
            IsInitialized = true;
            InitializeMainFormLayout();
            if (Options.DockContent != string.Empty)
            {
                LoadDockContent(Options.DockContent);
            }
            else
            {
                foreach (LORREVEXForm form in LORREVEXForms)
                {
                    if (form is Card)
                    {
                        ((Card)form).Show(dockPanel, DockState.Document);
                    }
                }
            }
            UpdateRemoteMode();
        }

        /// <summary>
        /// The current setup as text, with the window layout.
        /// </summary>
        public string SaveSetup()
        {
            if (WindowState == FormWindowState.Normal)
            {
                Options.MainFormLayout.Location = new MainFormLayout.PointInt(Location.X, Location.Y);
                Options.MainFormLayout.Size = new MainFormLayout.SizeInt(Size.Width, Size.Height);
            }
            Options.MainFormLayout.WindowState = WindowState == FormWindowState.Minimized ? FormWindowState.Normal : WindowState;
            Options.MainFormLayout.ShowMainMenu = mainMenuStrip.Visible;
            using (MemoryStream stream = new MemoryStream())
            {
                dockPanel.SaveAsXml(stream);
                Options.DockContent = Encoding.UTF8.GetString(stream.ToArray()).TrimStart('\uFEFF');
            }
            return Options.SaveToString();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (Program != null && !Program.CanClose && Program.HideOnExit && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
                return;
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Saves the setup to the data folder and tears the windows down.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            IsClosed = true;
            if (IsInitialized)
            {
                string setup = SaveSetup();
                DeinitializeForms();
                WaitForReleasedWindows();
                try
                {
                    Directory.CreateDirectory(Program.DataPath);
                    File.WriteAllText(Path.Combine(Program.DataPath, SetupFileName), setup);
                }
                catch (Exception exception)
                {
                    Logger.Log(GetType().ToString(), LogLevel.Error, "Can't save setup: " + exception.Message);
                }
            }
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Lets the finalizers of the windows just released (DeinitializeForms collects them)
        /// run now: under Mono, GDI+ fonts finalized on the finalizer thread while this thread
        /// draws can corrupt libgdiplus.
        /// </summary>
        private static void WaitForReleasedWindows()
        {
            GC.WaitForPendingFinalizers();
        }

        private void OptionsToolStripMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                OptionsDialog dialog = (OptionsDialog)Activator.CreateInstance(Program.OptionsDialogType, this, SaveSetup());
                if (dialog.ShowOptionsDialog(Program.OptionsType) == DialogResult.OK)
                {
                    LoadSetup(dialog.Setup);
                }
                dialog.Dispose();
            }
            catch (Exception exception)
            {
                Logger.Log(GetType().ToString(), LogLevel.Error, exception);
                Logger.Log(GetType().ToString(), LogLevel.ErrorTrace, exception.StackTrace);
            }
        }

        private void PresetToolStripMenuItemClick(object sender, EventArgs e)
        {
            Preset preset = (Preset)((ToolStripItem)sender).Tag;
            try
            {
                LoadSetup(preset.Setup);
                currentPreset = preset.Name;
            }
            catch (Exception exception)
            {
                Logger.Log(GetType().ToString(), LogLevel.Error, exception);
                Logger.Log(GetType().ToString(), LogLevel.ErrorTrace, exception.StackTrace);
            }
        }
        #endregion

        #region windows
        /// <summary>
        /// Moves the program's own menu into the main menu, before Help.
        /// </summary>
        protected void MergeMainMenus(MenuStrip subMenuStrip)
        {
            while (subMenuStrip.Items.Count > 0)
            {
                mainMenuStrip.Items.Insert(mainMenuStrip.Items.IndexOf(helpToolStripMenuItem), subMenuStrip.Items[0]);
            }
            subMenuStrip.Visible = false;
        }

        /// <summary>
        /// Logs and shows in the title when the program runs with its hardware disabled.
        /// </summary>
        protected void CheckHardwareGenerallyDisabled()
        {
            if (!Program.HardwareActive)
            {
                Logger.Log(GetType().ToString(), LogLevel.Warning, "Hardware generally disabled");
                if (!Text.EndsWith(" (hardware disabled)"))
                {
                    Text += " (hardware disabled)";
                }
            }
        }

        private void AdjustDockPanelSize()
        {
            dockPanel.Dock = DockStyle.Fill;
            dockPanel.BringToFront();
        }

        private void DockFormToolStripMenuItemClick(object sender, EventArgs e)
        {
            LORREVEXForm form = ((ToolStripItem)sender).Tag as LORREVEXForm;
            if (form == null)
            {
                return;
            }
            DockForm dockForm = form as DockForm;
            if (dockForm != null)
            {
                dockForm.Show(dockPanel, dockForm.DockState);
            }
            else
            {
                form.Show();
                form.BringToFront();
            }
        }

        private IDockContent GetContentFromPersistString(string persistString)
        {
            foreach (LORREVEXForm form in LORREVEXForms)
            {
                DockForm dockForm = form as DockForm;
                if (dockForm != null && dockForm.GetPersistString() == persistString)
                {
                    return dockForm;
                }
            }
            return null;
        }

        private static void AdjustBounds(FloatWindow floatWindow)
        {
            if (!SystemInformation.VirtualScreen.IntersectsWith(floatWindow.Bounds))
            {
                floatWindow.Location = new Point(50, 50);
            }
        }

        private void ShowMainMenuToolStripMenuItemClick(object sender, EventArgs e)
        {
            mainMenuStrip.Visible = showMainMenuToolStripMenuItem.Checked;
        }

        private void ShowInfo(string text)
        {
            pleaseWaitLabel.Text = text;
        }

        private void ClearInfo()
        {
            pleaseWaitLabel.Text = string.Empty;
        }

        /// <summary>
        /// Shows warnings and errors in the status bar, without their trace lines.
        /// </summary>
        private void OnLog(object sender, LogEventArgs e)
        {
            if (e.Level < LogLevel.Warning || e.Level == LogLevel.ErrorTrace || IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new LogEventHandler(OnLog), sender, e);
                return;
            }
            statusLabel.Text = e.Level + ": " + e.Message;
        }

        /// <summary>
        /// Hands the user level and test mode to every control of every window that has them.
        /// </summary>
        private void UpdateRemoteMode()
        {
            foreach (LORREVEXForm form in LORREVEXForms)
            {
                UpdateRemoteMode(form.Controls);
            }
        }

        private void UpdateRemoteMode(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                PropertyInfo level = control.GetType().GetProperty("UserLevel", typeof(UserLevel));
                if (level != null)
                {
                    level.SetValue(control, userLevel, null);
                }
                PropertyInfo mode = control.GetType().GetProperty("TestMode", typeof(TestMode));
                if (mode != null)
                {
                    mode.SetValue(control, TestMode, null);
                }
                UpdateRemoteMode(control.Controls);
            }
        }
        #endregion

        #region help
        private void ContentToolStripMenuItemClick(object sender, EventArgs e)
        {
            OpenHelp(Program.Help, "help.html");
        }

        private void GeneralHelpToolStripMenuItemClick(object sender, EventArgs e)
        {
            OpenHelp(Program.GeneralHelp, "generalhelp.html");
        }

        /// <summary>
        /// Writes a help document to the data folder and opens it with the system's viewer.
        /// </summary>
        private void OpenHelp(byte[] help, string fileName)
        {
            try
            {
                Directory.CreateDirectory(Program.DataPath);
                string file = Path.Combine(Program.DataPath, fileName);
                File.WriteAllBytes(file, help);
                Process.Start(file);
            }
            catch (Exception exception)
            {
                Logger.Log(GetType().ToString(), LogLevel.Error, "Can't open help: " + exception.Message);
            }
        }
        #endregion

        #region virtual interface
        /// <summary>
        /// Fires a named event of the main form itself.
        /// </summary>
        /// <returns>Number of names handled.</returns>
        protected virtual int SetEvent(string name, bool query, bool store)
        {
            return 0;
        }

        /// <summary>
        /// Collects the names of every window; a card's names are qualified by its card name.
        /// </summary>
        public override void RegisterVirtualInterface()
        {
            base.RegisterVirtualInterface();
            eventList.Clear();
            foreach (LORREVEXForm form in LORREVEXForms)
            {
                form.RegisterVirtualInterface();
                Card card = form as Card;
                if (card != null)
                {
                    foreach (string name in card.VirtualInterfaceNames)
                    {
                        eventList.Add(card.Text + "." + name);
                    }
                }
            }
        }

        /// <summary>
        /// All virtual interface names: the main form's and the cards' qualified ones.
        /// </summary>
        public string[] GetVirtualInterfaceNames()
        {
            List<string> names = new List<string>(VirtualInterfaceNames);
            names.AddRange(eventList);
            return names.ToArray();
        }

        /// <summary>
        /// Fires an event by name: "Card.Name" reaches the card with that caption, a plain name
        /// the main form.
        /// </summary>
        /// <param name="name">Name of the event.</param>
        /// <param name="query">Only tell whether the name is known.</param>
        /// <param name="store">Keep the change without acting on it.</param>
        /// <returns>Number of names handled.</returns>
        public int VirtualSetEvent(string name, bool query, bool store)
        {
            return Route(name, query, (card, local) => card.SetEvent(local, query, store), () => SetEvent(name, query, store));
        }

        /// <summary>
        /// Sets a value by name, routed like <see cref="VirtualSetEvent"/>.
        /// </summary>
        public int VirtualSetValue(string name, string value, bool query, bool store)
        {
            return Route(name, query, (card, local) => card.SetValue(local, value, query, store), () => 0);
        }

        /// <summary>
        /// Reads a value by name, routed like <see cref="VirtualSetEvent"/>.
        /// </summary>
        public int VirtualGetValue(string name, out double value, bool query, bool stored)
        {
            double result = Card.NoValue;
            int count = Route(name, query, (card, local) => card.GetValue(local, out result, query, stored), () => 0);
            value = result;
            return count;
        }

        /// <summary>
        /// Runs a virtual interface call on the window's thread and throws for an unknown name
        /// unless it is only a query.
        /// </summary>
        private int Route(string name, bool query, Func<Card, string, int> cardCall, Func<int> ownCall)
        {
            if (InvokeRequired)
            {
                return (int)Invoke(new Func<string, bool, Func<Card, string, int>, Func<int>, int>(Route), name, query, cardCall, ownCall);
            }
            int count = 0;
            int separator = name.LastIndexOf('.');
            if (separator > 0)
            {
                string cardName = name.Substring(0, separator);
                foreach (LORREVEXForm form in LORREVEXForms.ToArray())
                {
                    Card card = form as Card;
                    if (card != null && card.Text == cardName)
                    {
                        count += cardCall(card, name.Substring(separator + 1));
                    }
                }
            }
            else
            {
                count = ownCall();
            }
            if (count == 0 && !query)
            {
                throw new ArgumentException("Unknown virtual interface name: " + name);
            }
            return count;
        }
        #endregion
    }
}

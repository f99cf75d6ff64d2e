/*
 * Builds the main window's docked child forms and menus from the stored options, sets up .NET
 * remoting channels, and tears all of it down again. PreInitializeForms creates the parts in a
 * fixed order. The logger comes first because every later part receives it. The user-screen array
 * is built before the script engine that walks it. Each form is registered through an AddDockForm
 * overload, which rejects duplicate persist strings and card default names and connects a menu
 * item to the form. Per-item option arrays are trimmed or padded to their configured counts before
 * forms are built from them. DeinitializeForms undoes the registrations, disposes tool monitors
 * and unregisters the remoting channels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.ComponentModel;

using LORREVEX.Framework.Options;
using LORREVEX.Framework;
using LORREVEX.Framework.Logger;
using LORREVEX.Framework.WinFormsUI.Docking;
using LORREVEX.Framework.HAL;

namespace LORREVEX.Framework.Forms
{
    /// <summary>
    /// Main form
    /// </summary>
    public partial class MainForm : LORREVEXForm
    {
        #region private

        #region methods

        #region init
        /// <summary>
        /// Works out one channel name and up to two channels from it. An empty RemotingChannel
        /// option gives a name built from the assembly title, with the instance name appended when
        /// one is set. A name of the form "port:rest" registers a TCP channel on that port and uses
        /// the rest as the IPC channel name. For example, "9000:Machine1" gives TCP on port 9000
        /// and IPC "Machine1". Each registration sits in its own try block, so one failure does not
        /// stop the others. The singleton service is registered even when both channels fail.
        /// </summary>
        private void InitRemoting()
        {
            if (Options.GeneralOptions.Remoting)
            {
                string channelName;

                if (Options.GeneralOptions.RemotingChannel == string.Empty)
                {
                    if (string.IsNullOrEmpty(Program.Instance))
                    {
                        channelName = string.Format("LORREVEX.{0}", AssemblyTitle);
                    }
                    else
                    {
                        channelName = string.Format("LORREVEX.{0}.{1}", AssemblyTitle, Program.Instance);
                    }
                }
                else
                {
                    channelName = Options.GeneralOptions.RemotingChannel;
                }

                // The colon must come after at least one character, so ":abc" is not treated as a
                // port and the whole string, colon included, becomes the IPC name.
                int sp = channelName.IndexOf(":");
                if (sp > 0)
                {
                    try
                    {
                        // A non-numeric prefix makes Convert.ToInt32 throw before the next line
                        // runs, so channelName keeps its full "prefix:rest" text and is still used
                        // for IPC below.
                        int port = Convert.ToInt32(channelName.Substring(0, sp));
                        channelName = channelName.Substring(sp + 1);
                        
                        // Binding to the loopback address means the TCP channel accepts only
                        // connections from the same machine; the null arguments leave the default
                        // sink providers in place.
                        tcpChannel = new TcpChannel(new Hashtable { { "port", port }, { "bindTo", IPAddress.Loopback.ToString() } }, null, null);
                        ChannelServices.RegisterChannel(tcpChannel, false);
                    }
                    catch (Exception e)
                    {
                        // The null check lets this method log when a logger exists and stay silent
                        // when none has been created.
                        if (Logger != null) Logger.Log(GetType().ToString(), LogLevel.CriticalWarning, "Can't create remoting: " + e.Message);
                    }
                }

                // "9000:" leaves an empty name after the port is stripped, which gives a TCP-only
                // setup with no IPC channel.
                if (channelName != string.Empty)
                {
                    try
                    {
                        ipcChannel = new IpcChannel(channelName);
                        ChannelServices.RegisterChannel(ipcChannel, false);
                    }
                    catch (Exception e)
                    {
                        if (Logger != null) Logger.Log(GetType().ToString(), LogLevel.CriticalWarning, "Can't create remoting: " + e.Message);
                    }
                }

                try
                {
                    // In Singleton mode one RemotingInterface instance, at the URI
                    // "RemotingInterface", answers clients from every registered channel.
                    RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemotingInterface), "RemotingInterface", WellKnownObjectMode.Singleton);
                }
                catch (Exception e)
                {
                    if (Logger != null) Logger.Log(GetType().ToString(), LogLevel.CriticalWarning, "Can't create remoting: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Rebuilds the report submenu and one report view per configured report form. The menu is
        /// shown only when report data exists and the configured count is above zero. If an
        /// exception occurs, the menu is disabled. Views created before the failure stay in the
        /// array and stay registered.
        /// </summary>
        private void InitReportView()
        {
            // Clearing first keeps a repeated call from stacking duplicate menu entries.
            reportToolStripMenuItem.DropDownItems.Clear();
            reportToolStripMenuItem.Visible = HasReportData && Options.ScriptEngineOptions.NumberReportForms > 0;

            if (HasReportData)
            {
                try
                {
                    // The two loops make the stored report options exactly as long as
                    // NumberReportForms, so index n always has its own options. For example, 3
                    // stored entries with a count of 1 drop the last two, and 0 stored entries
                    // with a count of 2 add two defaults.
                    while(Options.ReportOptions.Count > Options.ScriptEngineOptions.NumberReportForms)
                    {
                        Options.ReportOptions.RemoveAt(Options.ReportOptions.Count - 1);
                    }

                    while(Options.ReportOptions.Count < Options.ScriptEngineOptions.NumberReportForms)
                    {
                        Options.ReportOptions.Add(new ReportViewOptions());
                    }

                    ReportView = new ReportView[Options.ScriptEngineOptions.NumberReportForms];
                        
                    for (int index = 0; index < ReportView.Length; index++)
                    {
                        ReportView[index] = new ReportView(Logger, Options.ReportOptions[index], LORREVEXForms, index, this);
                        // The "Report view n" text is replaced by the view's own Text inside
                        // AddDockForm, which sets the menu item text from the form.
                        AddDockForm(ReportView[index], reportToolStripMenuItem.DropDownItems.Add("Report view " + index.ToString()));
                    }
                }
                catch (Exception e)
                {
                    reportToolStripMenuItem.Enabled = false;
                    // The logger is used here without a null check, so it must already exist when
                    // report data is present.
                    Logger.Log(GetType().ToString(), LogLevel.Error, e);
                }
            }
        }
                
        /// <summary>
        /// Applies the saved main-window layout once the stored bounds have been clamped to the
        /// virtual screen. The please-wait panel is hidden and the dock panel is shown last.
        /// </summary>
        private void InitializeMainFormLayout()
        {
            MainFormLayout mainFormLayout = Options.MainFormLayout;

            // Clamping runs before Location and Size are read below, so a layout saved on a
            // monitor that is no longer attached is pulled back onto the visible desktop.
            AdjustBounds(mainFormLayout);

            pleaseWaitPanel.Hide();

            Location = new System.Drawing.Point(mainFormLayout.Location.X, mainFormLayout.Location.Y);
            Size = new System.Drawing.Size(mainFormLayout.Size.Width, mainFormLayout.Size.Height);

            // A window that is currently minimized keeps that state, and the saved state is
            // applied only otherwise.
            if (WindowState != FormWindowState.Minimized)
            {
                WindowState = mainFormLayout.WindowState;
            }
            mainMenuStrip.Visible = mainFormLayout.ShowMainMenu;
            // The check mark mirrors the menu's visibility so the toggle item starts in the right
            // state.
            showMainMenuToolStripMenuItem.Checked = mainFormLayout.ShowMainMenu;
            // The dock panel is sized before it becomes visible, so it first appears at its final
            // size.
            AdjustDockPanelSize();
            dockPanel.Visible = true;
        }
        #endregion

        #region deinit
        /// <summary>
        /// Tears down in this order: the extra top-level user-screen menus, designers, registered
        /// forms, tool monitors, and then remoting channels, followed by a forced garbage
        /// collection. Menus, designers and forms are handled only while IsInitialized is true.
        /// Monitors and channels are released on every call, and their fields are nulled, so a
        /// second call does nothing more to them.
        /// </summary>
        protected virtual void DeinitializeForms()
        {
            int index;
            Designer designer;
            LORREVEXForm dockForm;
            ToolStripMenuItem menuItem;

            // Deinitialize dockforms
            if (IsInitialized)
            {
                // The flag is cleared before any teardown, so a nested or repeated call skips this
                // block instead of deinitializing the same forms twice.
                IsInitialized = false;
                // These top-level menus were created by InitializeVisu. Removing them and clearing
                // the list lets the next initialization create them again instead of adding
                // duplicates.
                foreach (ToolStripMenuItem item in additionalUserScreenMainMenus)
                {
                    item.DropDownItems.Clear();
                    mainMenuStrip.Items.Remove(item);
                }
                additionalUserScreenMainMenus.Clear();

                // Dispose designer
                for (index = 0; index < designers.Count; index++)
                {
                    designer = designers[index];
                    if (designer != null)
                    {
                        // A designer the user has already closed and disposed is only dropped from
                        // the list; Deinitialize runs only for designers that are still alive.
                        if (!designer.IsDisposed)
                        {
                            designer.Deinitialize();
                        }
                        designers[index] = null;
                    }
                }

                designers.Clear();

                // Dispose dockforms
                for (index = 0; index < LORREVEXForms.Count; index++)
                {
                    // Each form gets its own try block, so one failing Deinitialize is logged and
                    // the remaining forms are still processed; the slot is nulled either way.
                    try
                    {
                        dockForm = LORREVEXForms[index];

                        // Removes the click handler that AddDockForm attached, so the menu item no
                        // longer refers to the form. Only items recorded in MainMenuItem as a
                        // ToolStripMenuItem are handled here.
                        menuItem = dockForm.MainMenuItem as ToolStripMenuItem;
                        if (menuItem != null)
                        {
                            menuItem.Click -= DockFormToolStripMenuItemClick;
                            menuItem.Tag = null;
                        }

                        dockForm.Deinitialize();
                    }
                    catch (Exception e)
                    {
                        Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                        Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Debug, e.StackTrace);
                    }

                    LORREVEXForms[index] = null;
                }
                LORREVEXForms.Clear();
            }

            // Dispose monitors
            if (ToolMonitors != null)
            {
                // Slots can be null for tools whose construction failed in InitializeTools. Those
                // are skipped, and every slot is cleared whether or not its Dispose threw.
                for (index = 0; index < ToolMonitors.Length; index++)
                {
                    Tool monitor = ToolMonitors[index];
                    if (monitor != null)
                    {
                        try
                        {
                            monitor.Dispose();
                        }
                        catch (Exception e)
                        {
                            Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                            Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Debug, e.StackTrace);
                        }
                    }
                    ToolMonitors[index] = null;
                }
            }
            // Dropping the array lets a later InitializeTools build a fresh set of monitors.
            ToolMonitors = null;

            // Deinitialize remoting
            if (ipcChannel != null)
            {
                try
                {
                    ChannelServices.UnregisterChannel(ipcChannel);
                }
                catch (Exception e)
                {
                    Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Warning, "Can't unregsiter channel: " + e.Message);
                }
                ipcChannel = null;
            }
            if (tcpChannel != null)
            {
                try
                {
                    ChannelServices.UnregisterChannel(tcpChannel);
                }
                catch (Exception e)
                {
                    Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Warning, "Can't unregsiter channel: " + e.Message);
                }
                tcpChannel = null;
            }

            // Release memory
            GC.Collect();
        }
        #endregion

        #endregion

        #endregion

        #region public

        #region methods
        #region general
        /// <summary>
        /// Forces main form to close
        /// </summary>
        public void ForceClose()
        {
            // The IsClosed guard makes repeated calls no-ops. The flags are set before Close() so
            // they are already in place while the close runs.
            if (!IsClosed)
            {
                IsClosed = true;

                ignoreChanges = true;

                Program.CanClose = true;
                Program.HideOnExit = false;

                Close();
            }
        }

        /// <summary>
        /// Sets user level
        /// </summary>
        /// <param name="value">User level <see cref="UserLevel"/></param>
        public void SetUserLevel(UserLevel value)
        {
            // UpdateRemoteMode runs only when the level actually changes, so setting the same
            // value again does nothing.
            if (userLevel != value)
            {
                userLevel = value;
                UpdateRemoteMode();
            }
        }

        /// <summary>
        /// Sets flag to test
        /// </summary>
        /// <param name="value">Test mode</param>
        public void SetTestMode(TestMode value)
        {
            // Same rule as SetUserLevel: UpdateRemoteMode is called only on a real change of
            // TestMode.
            if (TestMode != value)
            {
                TestMode = value;
                UpdateRemoteMode();
            }
        }
        #endregion

        #region init
        /// <summary>
        /// This is an empty hook that derived forms override to build their own forms; nothing is
        /// done here.
        /// </summary>
        protected virtual void InitializeForms()
        {
        }

        /// <summary>
        /// Initializes dock forms
        /// </summary>
        protected virtual void PreInitializeForms()
        {
            // A new event list replaces any earlier one, so a re-initialization starts with an
            // empty list.
            eventList = new List<string>();

            // Initialize dockforms
            LORREVEXForms.Clear();

            string assemblyTitle = AssemblyTitle;

            // Initialize logger
            string monitorName = (Program.Instance == string.Empty) ? assemblyTitle : Program.Instance;
            // The logger's monitor is named after the instance when the instance is not the empty
            // string, and after the assembly title otherwise. The logger is created first because
            // every following step passes Logger to the forms it builds.
            InitializeLogger(assemblyTitle, monitorName);

            // Trace must exist before the steps that pass it on: user screens, global variables,
            // the virtual interface, the status light and the logic designers.
            InitializeTrace();

            InitializeHelp();

            InitializeVisu();

            InitializeGlobalVariables();

            // This must follow InitializeVisu, because it hands the new engine to every entry of
            // the UserScreen array built there.
            InitializeScriptEngine();

            InitializeVirtualInterface();

            // This runs after InitializeVisu, which creates and fills DesignerToolStripMenuItem
            // and places user-screen items in the visualization menu.
            InitializeVisuMenus();

            InitializeMainMenu();
            
            InitializeStatusLight();

            InitializeLogicDesigners();

            InitializeTools();
        }

        /// <summary>
        /// Initializes tools menu
        /// </summary>
        private void InitializeTools()
        {
            // Builds one Tool monitor and one menu entry per configured tool. When a tool fails to
            // build, its menu entry remains but is disabled and its ToolMonitors slot stays null.
            ToolsOptions toolsOptions = Options.ToolsOptions;
            
            // After this call, ToolOptions has exactly Count entries, so the indexed access below
            // stays in range.
            AdjustToolOptionsLength(toolsOptions);

            toolsToolStripMenuItem.DropDownItems.Clear();

            // A count of zero hides the Tools menu and leaves ToolMonitors unassigned.
            bool show = (toolsOptions.Count > 0);
            toolsToolStripMenuItem.Visible = show;
            if (show)
            {
                ToolMonitors = new Tool[toolsOptions.Count];
                for (int iIndex = 0; iIndex < toolsOptions.Count; iIndex++)
                {
                    ToolOptions toolOptions = toolsOptions.ToolOptions[iIndex];
                    if (toolOptions.ToolName == string.Empty)
                    {
                        // Unnamed tools get a 1-based name that is written back into the options;
                        // for example, index 0 becomes "Tool 1".
                        toolOptions.ToolName = "Tool " + (iIndex + 1);
                    }

                    ShowInfo("Starting " + toolOptions.ToolName + "...");
                    ToolStripItem item = toolsToolStripMenuItem.DropDownItems.Add(toolOptions.ToolName);
                    try
                    {
                        string dataPath;
                        // A start-up setup path that is not rooted is taken as relative to
                        // DataPath, and its directory becomes the tool's data path. For example,
                        // DataPath "C:\Data" with setup "setups\a.xml" gives "C:\Data\setups".
                        // Without a setup, DataPath is used as is.
                        if (Program.StartUpSetup != string.Empty)
                        {
                            string startUp = Program.StartUpSetup;
                            if (!Path.IsPathRooted(startUp))
                            {
                                startUp = Program.DataPath + "\\" + startUp;
                            }
                            dataPath = Path.GetDirectoryName(startUp);
                        }
                        else
                        {
                            dataPath = Program.DataPath;
                        }
                        ToolMonitors[iIndex] = new Tool(this, Logger, toolOptions, dataPath, toolsOptions.HardwareActive);
                        item.Tag = ToolMonitors[iIndex];
                        // The Tag holds the monitor so ToolStripItemClick can find and show it.
                        item.Click += ToolStripItemClick;

                        item.Enabled = toolOptions.Active;
                    }
                    catch (Exception e)
                    {
                        item.Enabled = false;
                        Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                        Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Debug, e.StackTrace);
                    }
                }
                // The progress text is cleared only after the loop, so the last "Starting ..."
                // message stays visible while tools are being built.
                ClearInfo();
            }
        }

        /// <summary>
        /// Initializes logic designers
        /// </summary>
        private void InitializeLogicDesigners()
        {
            // Builds one LogicDesigner per configured designer, plus an overview card over all of
            // them, each with its own menu entry. Menu visibility depends only on the count. The
            // designers themselves are built only when SupportLogicDesigner is also true.
            LogicDesignerBaseOptions logicDesignerBaseOptions = Options.LogicDesignerBaseOptions;

            // This makes the options array exactly NumberDesigners long before it is indexed
            // below.
            AdjustLogicDesignerOptionsLength(logicDesignerBaseOptions);

            layoutToolStripMenuItem.DropDownItems.Clear();

            bool show = (logicDesignerBaseOptions.NumberDesigners > 0);
            layoutToolStripMenuItem.Visible = show;
            layoutSpaceToolStripMenuItem.Visible = show;
            if (show && SupportLogicDesigner)
            {
                List<LogicDesigner> logicDesigners = new List<LogicDesigner>();

                for (int index = 0; index < logicDesignerBaseOptions.NumberDesigners; index++)
                {
                    LogicDesignerOptions logicDesignerOptions = logicDesignerBaseOptions.LogicDesignerOptions[index];
                    // DefaultName is overwritten on every run with a 1-based name such as
                    // "LogicDesigner 2". This keeps the names unique per index, so they pass the
                    // duplicate check in AddDockForm. CardName falls back to it only when empty.
                    logicDesignerOptions.DefaultName = "LogicDesigner " + (index + 1).ToString();
                    if (logicDesignerOptions.CardName == string.Empty)
                    {
                        logicDesignerOptions.CardName = logicDesignerOptions.DefaultName;
                    }

                    LogicDesigner logicDesigner = new LogicDesigner(Logger, Trace, logicDesignerOptions, logicDesignerOptions.CardName, this);

                    // The empty text is a placeholder, because AddDockForm sets the item text from
                    // the designer's own Text.
                    AddDockForm(logicDesigner, layoutToolStripMenuItem.DropDownItems.Add(string.Empty));
                    logicDesigners.Add(logicDesigner);
                }
                
                LogicDesigners = logicDesigners.ToArray();

                foreach(LogicDesigner logicDesigner in LogicDesigners)
                {
                    // Each designer receives the complete array, itself included, only after all
                    // designers exist, so every reference is valid.
                    logicDesigner.SetDesigners(LogicDesigners);
                }

                CardParameter param = new CardParameter();
                param.CardName = "Logic designers overview";
                // The overview's default name is distinct from the per-index "LogicDesigner n"
                // names, so it does not collide in the card-name check.
                param.DefaultName = "LogicDesignersOverview";
                LogicDesignersOverview = new LogicDesignersOverview(Logger, Trace, param, LogicDesigners);

                // Passing "-" as the item text makes the drop-down add a separator between the
                // designers and the overview.
                layoutToolStripMenuItem.DropDownItems.Add("-");
                AddDockForm(LogicDesignersOverview, layoutToolStripMenuItem.DropDownItems.Add(string.Empty));
            }

        }

        /// <summary>
        /// Initializes status light
        /// </summary>
        private void InitializeStatusLight()
        {
            // When the option is off, no StatusLight is created or registered and only the menu
            // item is hidden.
            if (Options.StatusLightOptions.Active)
            {
                statusLightToolStripMenuItem.Visible = true;
                StatusLight = new StatusLight(Logger, Trace, Options.StatusLightOptions);
                AddDockForm(StatusLight, statusLightToolStripMenuItem);
            }
            else
            {
                statusLightToolStripMenuItem.Visible = false;
            }
        }

        /// <summary>
        /// Initializes main menu.
        /// </summary>
        private void InitializeMainMenu()
        {
            #region setup
            {
                // Removing at index 1 keeps the first entry and the last two. For example, 6
                // entries lose indices 1 to 3, leaving the original entries 0, 4 and 5.
                while (setupToolStripMenuItem.DropDownItems.Count > 3)
                {
                    setupToolStripMenuItem.DropDownItems.RemoveAt(1);
                }
                // This keeps the first Presets.Count entries and the last two, and removes
                // everything between them. For example, with 2 presets and 7 entries, index 2 is
                // removed three times, leaving the original entries 0, 1, 5 and 6.
                while (presetsToolStripMenuItem.DropDownItems.Count > (Program.Presets.Count + 2))
                {
                    presetsToolStripMenuItem.DropDownItems.RemoveAt(Program.Presets.Count);
                }
                
                // The import and export submenus are emptied and hidden, together with
                // toolStripMenuItem3.
                importToolStripMenuItem.DropDownItems.Clear();
                exportToolStripMenuItem.DropDownItems.Clear();
                importToolStripMenuItem.Visible = false;
                exportToolStripMenuItem.Visible = false;
                
                toolStripMenuItem3.Visible = false;
            }
            #endregion

        }

        /// <summary>
        /// Initializes visu menus
        /// </summary>
        private void InitializeVisuMenus()
        {
            // The Designer submenu is added only when the option is on and it actually has
            // entries. A separator goes in only when user screens have already put items into the
            // visualization menu.
            if (Options.ScriptEngineOptions.ShowDesignerMenus)
            {
                if (DesignerToolStripMenuItem.DropDownItems.Count > 0)
                {
                    if (visualizationToolStripMenuItem.DropDownItems.Count > 0)
                    {
                        visualizationToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());
                    }
                    visualizationToolStripMenuItem.DropDownItems.Add(DesignerToolStripMenuItem);
                }
            }

            // An empty visualization menu is hidden instead of being shown with nothing in it.
            visualizationToolStripMenuItem.Visible = (visualizationToolStripMenuItem.DropDownItems.Count > 0);
        }

        /// <summary>
        /// Initializes virtual interface
        /// </summary>
        private void InitializeVirtualInterface()
        {
            #region virtual interface
            // Registered under the virtual-interface menu item, whose text AddDockForm replaces
            // with the form's Text.
            VirtualInterface = new VirtualInterface(Logger, Trace, "Virtual interface", Options.VirtualInterfaceOptions, this);
            AddDockForm(VirtualInterface, virtualInterfaceToolStripMenuItem);
            #endregion
        }

        /// <summary>
        /// Initializes script engine
        /// </summary>
        private void InitializeScriptEngine()
        {
            #region script editor
            ScriptEngine = new ScriptEngine(this, Options.ScriptEngineOptions, Program.InterfaceType);
            AddDockForm(ScriptEngine, scriptEditorToolStripMenuItem);

            // The loop bound is the same count that sized the UserScreen array in InitializeVisu,
            // which is why that method must run first.
            for (int index = 0; index < Options.ScriptEngineOptions.NumberUserScreens; index++)
            {
                UserScreen[index].SetScriptEngine(ScriptEngine);
            }
            #endregion
        }

        /// <summary>
        /// Initializes global variables
        /// </summary>
        private void InitializeGlobalVariables()
        {
            #region global variables
            // Both the menu entry and its splitter are always made visible, because this form is
            // created unconditionally.
            GlobalVariables = new GlobalVariables(Logger, Trace, Options.GlobalVariablesOptions, globalVariableList);
            AddDockForm(GlobalVariables, globalVariablesToolStripMenuItem);
            globalVariablesToolStripMenuItem.Visible = true;
            globalVariablesSplitterToolStripMenuItem.Visible = true;
            #endregion
        }

        /// <summary>
        /// Initializes visu
        /// </summary>
        private void InitializeVisu()
        {
            #region visu
            // Builds one UserScreen per configured screen and files each one into the menus that
            // its MenuTree describes. Optionally it also adds a Designer entry for each screen.
            // The UserScreenOptions list is trimmed or padded to the configured count first, so
            // index n always has its own options.
            UserScreen = new UserScreen[Options.ScriptEngineOptions.NumberUserScreens];
            visualizationToolStripMenuItem.DropDownItems.Clear();
            DesignerToolStripMenuItem = new ToolStripMenuItem("Designer");

            while (Options.ScriptEngineOptions.UserScreenOptions.Count > Options.ScriptEngineOptions.NumberUserScreens)
            {
                Options.ScriptEngineOptions.UserScreenOptions.RemoveAt(Options.ScriptEngineOptions.UserScreenOptions.Count - 1);
            }

            while (Options.ScriptEngineOptions.UserScreenOptions.Count < Options.ScriptEngineOptions.NumberUserScreens)
            {
                // Padded entries are numbered from the count before each add. For example, 2
                // existing entries and a target of 4 add "UserScreen 3" and then "UserScreen 4".
                Options.ScriptEngineOptions.UserScreenOptions.Add(new UserScreenOptions { CardName = "UserScreen " + (Options.ScriptEngineOptions.UserScreenOptions.Count + 1), DefaultName = "UserScreen " + (Options.ScriptEngineOptions.UserScreenOptions.Count + 1) });
            }
            
            for (int index = 0; index < Options.ScriptEngineOptions.NumberUserScreens; index++)
            {
                UserScreen[index] = new UserScreen(Logger, Trace, "UserScreen", Options.ScriptEngineOptions.UserScreenOptions[index], index, this);

                if (UserScreen[index].ShowInToolsMenu)
                {
                    ToolStripMenuItem parent = null;

                    string[] tree = UserScreen[index].MenuTree;
                    if (tree != null && tree.Length > 0)
                    {
                        // When the first tree element is "Visualization", the screen goes under
                        // that menu. Any other text selects a top-level menu with that text,
                        // reusing one made for an earlier screen or creating a new one. A null or
                        // empty tree also falls back to the visualization menu.
                        string text = UserScreen[index].MenuTree[0];
                        if (text == "Visualization")
                        {
                            parent = visualizationToolStripMenuItem;
                        }
                        else // search for main menuentry
                        {
                            foreach (ToolStripMenuItem item in additionalUserScreenMainMenus)
                            {
                                if (item.Text == text)
                                {
                                    parent = item;
                                    break;
                                }
                            }
                            if (parent == null)
                            {
                                // create new main menu entry
                                int insertAfterIndex = mainMenuStrip.Items.IndexOf(visualizationToolStripMenuItem);
                                // Each new top-level menu is inserted directly after the
                                // visualization menu. When two are created, the later one
                                // therefore ends up before the earlier one. For example, "A" and
                                // then "B" gives Visualization, B, A.
                                parent = new ToolStripMenuItem(text);
                                mainMenuStrip.Items.Insert(insertAfterIndex + 1, parent);
                                additionalUserScreenMainMenus.Add(parent);
                            }
                        }
                    }
                    else
                    {
                        parent = visualizationToolStripMenuItem;
                    }
                    // The remaining tree elements are walked as nested submenus. An existing child
                    // with the same text is reused, and a missing one is created. For example, the
                    // tree {"Machine", "Axes"} ends at Machine > Axes.
                    for (int i = 1; tree != null && i < UserScreen[index].MenuTree.Length; i++)
                    {
                        string item = UserScreen[index].MenuTree[i];
                        bool found = false;
                        for (int x = 0; x < parent.DropDownItems.Count; ++x)
                        {
                            // Every entry already under the parent must be a ToolStripMenuItem for
                            // this cast to succeed.
                            ToolStripMenuItem tmp = ((ToolStripMenuItem)(parent.DropDownItems[x]));
                            if (tmp.Text == item)
                            {
                                parent = tmp;
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            parent = (ToolStripMenuItem)parent.DropDownItems.Add(item);
                        }
                    }
                    // The "Screen n" text is replaced by the screen's own Text inside AddDockForm.
                    ToolStripItem screenItem = parent.DropDownItems.Add("Screen " + index.ToString());
                    AddDockForm(UserScreen[index], screenItem);
                }
                else
                {
                    // A screen hidden from the menus is still registered, so it takes part in
                    // layout loading and teardown.
                    AddDockForm(UserScreen[index]);
                }

                if (Options.ScriptEngineOptions.ShowDesignerMenus)
                {
                    ToolStripItem item = DesignerToolStripMenuItem.DropDownItems.Add(UserScreen[index].Text);
                    // The Tag links the entry to its screen, so DesignerToolStripMenuItemClick
                    // knows which screen to open a designer for.
                    item.Tag = UserScreen[index];
                    item.Click += DesignerToolStripMenuItemClick;
                }
            }
            // This hook for derived forms runs only after every user screen exists and is
            // registered.
            InitializeUserScreen();
            #endregion
        }

        /// <summary>
        /// Initializes help
        /// </summary>
        private void InitializeHelp()
        {
            #region about
            // Each of the three help sources controls its own menu item. The Help menu is shown if
            // at least one of them is present; only interface help gets a docked form.
            bool showHelpMenu = false;
            if (Program.InterfaceHelp == null)
            {
                interfaceToolStripMenuItem.Visible = false;
            }
            else
            {
                InterfaceHelp = new InterfaceHelp(Logger, Program);
                AddDockForm(InterfaceHelp, interfaceToolStripMenuItem);
                interfaceToolStripMenuItem.Visible = true;
                showHelpMenu = true;
            }
            if (Program.Help == null)
            {
                contentToolStripMenuItem.Visible = false;
            }
            else
            {
                contentToolStripMenuItem.Visible = true;
                contentToolStripMenuItem.Text = AssemblyTitle + " help";
                showHelpMenu = true;
            }
            if (Program.GeneralHelp == null)
            {
                generalHelpToolStripMenuItem.Visible = false;
            }
            else
            {
                generalHelpToolStripMenuItem.Visible = true;
                showHelpMenu = true;
            }
            helpToolStripMenuItem.Visible = showHelpMenu;
            #endregion
        }

        /// <summary>
        /// Initializes trace form
        /// </summary>
        private void InitializeTrace()
        {
            #region trace
            // Trace is created right after the logger and receives it.
            Trace = new Trace(Logger, Options.TraceOptions, this);
            AddDockForm(Trace, traceToolStripMenuItem);
            #endregion
        }

        /// <summary>
        /// Initializes logger form
        /// </summary>
        private void InitializeLogger(string assemblyTitle, string monitorName)
        {
            #region logger
            // The log file goes to DataPath and is named after the assembly title. Log events are
            // routed to OnLog, and the start message is written before the log monitor form is
            // registered.
            Logger = new Framework.Logger.Logger(Options.LoggerOptions, monitorName);
            Logger.LogPath = Program.DataPath;
            Logger.FileName = assemblyTitle;
            Logger.LogEvent += OnLog;
            Logger.Log(Name, Framework.Options.LogLevel.Info, Text + " started");

            AddDockForm(Logger.LogMonitor, loggerToolStripMenuItem);
            #endregion
        }
        #endregion

        #region eventhandlers
        /// <summary>
        /// OnToolStripItemClick event handler
        /// </summary>
        private void ToolStripItemClick(object sender, EventArgs e)
        {
            // The Tag was set in InitializeTools. Senders without a Tool tag are ignored, and any
            // exception from showing the tool is logged.
            try
            {
                ToolStripMenuItem toolStripItem = sender as ToolStripMenuItem;
                if (toolStripItem != null)
                {
                    Tool toolMonitor = toolStripItem.Tag as Tool;
                    if (toolMonitor != null)
                    {
                        toolMonitor.Show();
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, exception);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Debug, exception.StackTrace);
            }
        }
        #endregion

        #region misc
        /// <summary>
        /// ToolMonitors property
        /// </summary>
        public Tool[] ToolMonitors
        {
            // Only this class assigns the array. There is one slot per configured tool, and a slot
            // is null when that tool failed to build.
            private set;
            get;
        }

        /// <summary>
        /// Gets current presetname
        /// </summary>
        public string CurrentPreset
        {
            get { return currentPreset; }
        }
       

        /// <summary>
        /// The array is rebuilt only when its length differs from Count. Extra entries are dropped
        /// from the end, and missing ones are added as defaults. For example, a length of 1 with a
        /// Count of 3 appends two new ToolOptions. A new array then replaces the old one.
        /// </summary>
        private static void AdjustToolOptionsLength(ToolsOptions toolsOptions)
        {
            if (toolsOptions.ToolOptions.Length != toolsOptions.Count)
            {
                List<ToolOptions> toolOptionsList = new List<ToolOptions>();
                toolOptionsList.AddRange(toolsOptions.ToolOptions);

                while (toolOptionsList.Count > toolsOptions.Count)
                {
                    toolOptionsList.RemoveAt(toolOptionsList.Count - 1);
                }
                while (toolOptionsList.Count < toolsOptions.Count)
                {
                    toolOptionsList.Add(new ToolOptions());
                }

                toolsOptions.ToolOptions = toolOptionsList.ToArray();
            }
        }

        /// <summary>
        /// This follows the same trimming and padding rule as AdjustToolOptionsLength, applied to
        /// the designer options and NumberDesigners.
        /// </summary>
        private static void AdjustLogicDesignerOptionsLength(LogicDesignerBaseOptions logicDesignerBaseOptions)
        {
            if (logicDesignerBaseOptions.LogicDesignerOptions.Length != logicDesignerBaseOptions.NumberDesigners)
            {
                List<LogicDesignerOptions> logicDesignerOptionsList = new List<LogicDesignerOptions>();
                logicDesignerOptionsList.AddRange(logicDesignerBaseOptions.LogicDesignerOptions);

                while (logicDesignerOptionsList.Count > logicDesignerBaseOptions.NumberDesigners)
                {
                    logicDesignerOptionsList.RemoveAt(logicDesignerOptionsList.Count - 1);
                }
                while (logicDesignerOptionsList.Count < logicDesignerBaseOptions.NumberDesigners)
                {
                    logicDesignerOptionsList.Add(new LogicDesignerOptions());
                }

                logicDesignerBaseOptions.LogicDesignerOptions = logicDesignerOptionsList.ToArray();
            }
        }
        #endregion
        #endregion

        #region initializations
        protected virtual void InitializeUserScreen()
        {
        }
        #endregion

        #region toolstrip eventhandler
        /// <summary>
        /// Hides the dock panel while every registered form is moved back into the document area
        /// and hidden. The panel is then shown again. Forms that ShowModalFromToolsMenu marks as
        /// modal are left alone, and non-dock forms are only hidden.
        /// </summary>
        private void OnResetWindowPositionsClick(object sender, EventArgs e)
        {
            try
            {
                dockPanel.Hide();

                #region find the first document pane (if there is any)
                DockPane doc = null;
                // The loop does not stop at the first match, so doc ends up as the last pane that
                // is in Document state, or null when there is none.
                foreach (DockPane pane in dockPanel.Panes)
                {
                    if (pane.DockState == DockState.Document)
                    {
                        doc = pane;
                    }
                }
                #endregion

                foreach (LORREVEXForm lorrevexForm in LORREVEXForms)
                {
                    if (typeof(DockForm).IsAssignableFrom(lorrevexForm.GetType()))
                    {
                        DockForm dockForm = (DockForm)lorrevexForm;

                        if (!dockForm.ShowModalFromToolsMenu)
                        {
                            // show as document, if possible
                            if (doc != null)
                            {
                                // Show followed by Hide moves the form into the pane without
                                // leaving it visible. The user opens it again through its menu
                                // item.
                                dockForm.Show(doc, null);
                                dockForm.Hide();
                            }
                            // show as document, if there are no other windows
                            else
                            {
                                // With no document pane, the first form shown this way creates
                                // one. Later forms go through the same call and join the document
                                // area.
                                dockForm.Show(dockPanel, DockState.Document);
                                dockForm.Hide();
                            }
                        }
                    }
                    else
                    {
                        lorrevexForm.Hide();
                    }
                }

                dockPanel.Show();
            }
            catch (Exception exception)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, exception);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Debug, exception.StackTrace);
            }
        }

        /// <summary>
        /// Each click opens a new maximized Designer for the screen stored in the item's Tag,
        /// taking over the main form's TopMost setting. Every designer is added to designers so
        /// that DeinitializeForms can deinitialize it later.
        /// </summary>
        private void DesignerToolStripMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                ToolStripMenuItem toolStripItem = sender as ToolStripMenuItem;
                if (toolStripItem != null)
                {
                    UserScreen userScreen = toolStripItem.Tag as UserScreen;
                    if (userScreen != null)
                    {
                        Designer designer = new Designer(Logger, userScreen, toolStripItem, ScriptEngine, DesignerUserControls.ToArray(), Program);
                        if (designer.TopMost != TopMost)
                        {
                            designer.TopMost = TopMost;
                        }
                        designer.WindowState = FormWindowState.Maximized;
                        designer.Show();
                        designers.Add(designer);
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, exception);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Debug, exception.StackTrace);
            }
        }
        #endregion

        #region protected
        /// <summary>
        /// This overload registers a form without a menu item and with the card-name check turned
        /// on.
        /// </summary>
        protected void AddDockForm(LORREVEXForm lorrevexForm)
        {
            if (lorrevexForm != null)
            {
                AddDockForm(lorrevexForm, true);
            }
        }

        /// <summary>
        /// Registers a form once; a form that is already in the list is ignored. For a DockForm, a
        /// persist string that matches one already registered throws. When checkCardName is true, a
        /// Card whose non-empty DefaultName matches another registered card also throws. Both
        /// checks run before Add, so a rejected form never enters the list, and the exception
        /// reaches the caller.
        /// </summary>
        protected void AddDockForm(LORREVEXForm lorrevexForm, bool checkCardName)
        {
            if (lorrevexForm != null)
            {
                if (!LORREVEXForms.Contains(lorrevexForm))
                {
                    if (typeof(DockForm).IsAssignableFrom(lorrevexForm.GetType()))
                    {
                        string persistString = ((DockForm)lorrevexForm).GetPersistString();
                        foreach (LORREVEXForm lorrevexFormTmp in LORREVEXForms)
                        {
                            if (typeof(DockForm).IsAssignableFrom(lorrevexFormTmp.GetType()))
                            {
                                string persistStringTmp = ((DockForm)lorrevexFormTmp).GetPersistString();
                                if (persistString == persistStringTmp)
                                {
                                    throw new Exception("Duplicate persist string defined: " + persistString);
                                }
                            }
                        }
                    }

                    if (checkCardName)
                    {
                        if (typeof(Card).IsAssignableFrom(lorrevexForm.GetType()))
                        {
                            Card card = ((Card)lorrevexForm);
                            if (card.CardParameter != null)
                            {
                                string cardName = card.CardParameter.DefaultName;
                                if (cardName != string.Empty)
                                {
                                    foreach (LORREVEXForm lorrevexFormTmp in LORREVEXForms)
                                    {
                                        if (typeof(Card).IsAssignableFrom(lorrevexFormTmp.GetType()))
                                        {
                                            Card cardTmp = ((Card)lorrevexFormTmp);
                                            if (cardTmp.CardParameter != null)
                                            {
                                                string cardNameTmp = cardTmp.CardParameter.DefaultName;
                                                if (cardNameTmp != string.Empty)
                                                {
                                                    if (cardName == cardNameTmp)
                                                    {
                                                        throw new Exception("Duplicate default card name defined");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    LORREVEXForms.Add(lorrevexForm);
                }
            }
        }

        protected void AddDockForm(LORREVEXForm lorrevexForm, ToolStripItem menuItem)
        {
            if (lorrevexForm != null)
            {
                AddDockForm(lorrevexForm, menuItem, true);
            }
        }

        /// <summary>
        /// The form is registered first. The menu item then gets the form as its Tag, the shared
        /// click handler, and the form's Text, and it is recorded as MainMenuItem so
        /// DeinitializeForms can unhook it. menuItem must not be null.
        /// </summary>
        protected void AddDockForm(LORREVEXForm lorrevexForm, ToolStripItem menuItem, bool checkCardName)
        {
            if (lorrevexForm != null)
            {
                AddDockForm(lorrevexForm, checkCardName);
                menuItem.Tag = lorrevexForm;
                menuItem.Click += DockFormToolStripMenuItemClick;
                menuItem.Text = lorrevexForm.Text;

                lorrevexForm.MainMenuItem = menuItem;
            }
        }

        protected void AddDockForm(LORREVEXForm dockForm, ToolStripItem menuItem, string menuText)
        {
            if (dockForm != null)
            {
                AddDockForm(dockForm, menuItem, menuText, true);
            }
        }

        /// <summary>
        /// This works like the overload above but uses the caller's menu text instead of the form's
        /// Text, and it does not set MainMenuItem.
        /// </summary>
        protected void AddDockForm(LORREVEXForm dockForm, ToolStripItem menuItem, string menuText, bool checkCardName)
        {
            if (dockForm != null)
            {
                AddDockForm(dockForm, checkCardName);
                menuItem.Tag = dockForm;
                menuItem.Click += DockFormToolStripMenuItemClick;
                menuItem.Text = menuText;
            }
        }
        #endregion

        #region private
        /// <summary>
        /// Loads dockpanel from string
        /// </summary>
        /// <param name="dockContent">string describes dock content</param>
        private void LoadDockContent(string dockContent)
        {
            // An empty string leaves the current layout unchanged. Otherwise the XML text is
            // written to a memory stream and rewound, then passed to the dock panel.
            // GetContentFromPersistString maps each stored persist string to a form. Floating
            // windows are clamped to the screen afterwards, and any error is logged instead of
            // thrown.
            if (dockContent != string.Empty)
            {
                try
                {
                    MemoryStream ms = new MemoryStream();
                    StreamWriter writer = new StreamWriter(ms);
                    writer.Write(dockContent);
                    // Flush must come before Seek and LoadFromXml, or the buffered text would not
                    // yet be in the stream.
                    writer.Flush();

                    DeserializeDockContent deserializeDockContent = new DeserializeDockContent(GetContentFromPersistString);

                    ms.Seek(0, SeekOrigin.Begin);
                    dockPanel.LoadFromXml(ms, deserializeDockContent);

                    ms.Close();
                    writer.Close();

                    foreach (FloatWindow floatWindow in dockPanel.FloatWindows)
                    {
                        AdjustBounds(floatWindow);
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                    Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Checks only the top-left corner: a corner beyond the right or bottom edge, or before the
        /// left or top edge, resets the location to (50, 50). Width and height are each capped at
        /// the virtual-screen size. For example, on a 3840x1080 desktop at (0, 0), location (4000,
        /// 100) becomes (50, 50) and size 1920x1200 becomes 1920x1080.
        /// </summary>
        private static void AdjustBounds(MainFormLayout mainFormLayout)
        {
            System.Drawing.Rectangle virtualScreen = SystemInformation.VirtualScreen;
            // The right and bottom limits are origin plus extent, because the virtual screen can
            // start at negative coordinates when a monitor sits to the left of or above the
            // primary one.
            if ((mainFormLayout.Location.X > (virtualScreen.X + virtualScreen.Width)) || (mainFormLayout.Location.Y > (virtualScreen.Y + virtualScreen.Height)))
            {
                mainFormLayout.Location = new MainFormLayout.PointInt(50, 50);
            }
            if ((mainFormLayout.Location.X < virtualScreen.X) || (mainFormLayout.Location.Y < virtualScreen.Y))
            {
                mainFormLayout.Location = new MainFormLayout.PointInt(50, 50);
            }
            if (mainFormLayout.Size.Width > virtualScreen.Width)
            {
                mainFormLayout.Size = new MainFormLayout.SizeInt(virtualScreen.Width, mainFormLayout.Size.Height);
            }
            if (mainFormLayout.Size.Height > virtualScreen.Height)
            {
                mainFormLayout.Size = new MainFormLayout.SizeInt(mainFormLayout.Size.Width, virtualScreen.Height);
            }
        }
        #endregion
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;

namespace LORREVEX.Framework.Options
{
    /// <summary>
    /// The whole setup of a program: the framework's options; a program derives its own options
    /// from it.
    /// </summary>
    [Serializable]
    public class OptionsData : OptionsBase
    {
        public OptionsData()
        {
            OptionsDialogLayout = new OptionsDialogLayout();
            UserSettings = new List<PersistentValue>();
            ToolsOptions = new ToolsOptions();
            GeneralOptions = new GeneralOptions();
            ScriptEngineOptions = new ScriptEngineOptions();
            ReportOptions = new List<ReportViewOptions>();
            MainFormLayout = new MainFormLayout();
            LogicDesignerBaseOptions = new LogicDesignerBaseOptions();
            StatusLightOptions = new StatusLightOptions();
            VirtualInterfaceOptions = new VirtualInterfaceOptions();
            GlobalVariablesOptions = new GlobalVariablesOptions();
            TraceOptions = new TraceOptions();
            LoggerOptions = new LoggerOptions();
            DockContent = string.Empty;
        }

        public OptionsDialogLayout OptionsDialogLayout { get; set; }

        /// <summary>
        /// Named values a user keeps with the setup.
        /// </summary>
        public List<PersistentValue> UserSettings { get; set; }

        public ToolsOptions ToolsOptions { get; set; }

        public GeneralOptions GeneralOptions { get; set; }

        public ScriptEngineOptions ScriptEngineOptions { get; set; }

        public List<ReportViewOptions> ReportOptions { get; set; }

        public MainFormLayout MainFormLayout { get; set; }

        public LogicDesignerBaseOptions LogicDesignerBaseOptions { get; set; }

        public StatusLightOptions StatusLightOptions { get; set; }

        public VirtualInterfaceOptions VirtualInterfaceOptions { get; set; }

        public GlobalVariablesOptions GlobalVariablesOptions { get; set; }

        public TraceOptions TraceOptions { get; set; }

        public LoggerOptions LoggerOptions { get; set; }

        /// <summary>
        /// Layout of the docked windows, as written by the dock panel.
        /// </summary>
        public string DockContent { get; set; }
    }

    /// <summary>
    /// Size and position of the options dialog and the node selected in its tree.
    /// </summary>
    [Serializable]
    public class OptionsDialogLayout
    {
        public OptionsDialogLayout()
        {
            TreeViewLayout = string.Empty;
        }

        /// <summary>
        /// Path of the page selected in the tree.
        /// </summary>
        public string TreeViewLayout { get; set; }

        public Size Size { get; set; }

        public Point Location { get; set; }
    }

    /// <summary>
    /// General options: remote control.
    /// </summary>
    [Serializable]
    public class GeneralOptions
    {
        public GeneralOptions()
        {
            RemotingChannel = string.Empty;
        }

        /// <summary>
        /// The virtual interface is served by remoting.
        /// </summary>
        public bool Remoting { get; set; }

        /// <summary>
        /// IPC channel name, or "port:name" for a TCP port as well; empty gives LORREVEX.&lt;program&gt;.
        /// </summary>
        public string RemotingChannel { get; set; }
    }

    /// <summary>
    /// Options of the script engine, its user script and the visualization.
    /// </summary>
    [Serializable]
    public class ScriptEngineOptions
    {
        public ScriptEngineOptions()
        {
            UserScreenOptions = new List<UserScreenOptions>();
            UserScript = string.Empty;
        }

        /// <summary>
        /// Source of the user script.
        /// </summary>
        public string UserScript { get; set; }

        public int NumberReportForms { get; set; }

        public int NumberUserScreens { get; set; }

        public bool ShowDesignerMenus { get; set; }

        public List<UserScreenOptions> UserScreenOptions { get; set; }
    }

    /// <summary>
    /// Options of the status light.
    /// </summary>
    [Serializable]
    public class StatusLightOptions
    {
        public bool Active { get; set; }
    }

    /// <summary>
    /// Options of the virtual interface window.
    /// </summary>
    [Serializable]
    public class VirtualInterfaceOptions
    {
    }

    /// <summary>
    /// Options of the global variables window.
    /// </summary>
    [Serializable]
    public class GlobalVariablesOptions
    {
    }

    /// <summary>
    /// Options of the trace: the most verbose level shown.
    /// </summary>
    [Serializable]
    public class TraceOptions
    {
        public TraceOptions()
        {
            TraceLevel = TraceLevel.Normal;
        }

        public TraceLevel TraceLevel { get; set; }
    }

    /// <summary>
    /// Options of the logger: the lowest level logged.
    /// </summary>
    [Serializable]
    public class LoggerOptions
    {
        public LoggerOptions()
        {
            LogLevel = LogLevel.Info;
        }

        public LogLevel LogLevel { get; set; }
    }
}

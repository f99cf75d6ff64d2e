using System;

namespace LORREVEX.Framework.Options
{
    /// <summary>
    /// Settings of an external tool program, started through its automation server.
    /// </summary>
    [Serializable]
    public class ToolOptions
    {
        public ToolOptions()
        {
            Setup = string.Empty;
            Tool = string.Empty;
            ToolName = string.Empty;
            Instance = string.Empty;
            ShowInTaskBar = true;
            HardwareActive = true;
        }

        public bool Active { get; set; }

        /// <summary>
        /// Setup file of the tool; a relative path is taken from the data folder.
        /// </summary>
        public string Setup { get; set; }

        /// <summary>
        /// Tool program name, e.g. "Scope"; its automation server is LORREVEX.SCOPE.ScopeComServerInterface.
        /// </summary>
        public string Tool { get; set; }

        /// <summary>
        /// Menu text of the tool.
        /// </summary>
        public string ToolName { get; set; }

        public string Instance { get; set; }

        public bool ShowInTaskBar { get; set; }

        public bool ToolWindow { get; set; }

        public bool HideOnStartup { get; set; }

        public bool ShowSplashScreen { get; set; }

        public bool KeepWindowPositions { get; set; }

        public bool TopMost { get; set; }

        public bool HardwareActive { get; set; }
    }

    /// <summary>
    /// All tools; Count is authoritative and the main form sizes the array to it.
    /// </summary>
    [Serializable]
    public class ToolsOptions
    {
        public ToolsOptions()
        {
            ToolOptions = new ToolOptions[0];
            HardwareActive = true;
        }

        public int Count { get; set; }

        public ToolOptions[] ToolOptions { get; set; }

        /// <summary>
        /// Hardware switch handed to every tool.
        /// </summary>
        public bool HardwareActive { get; set; }
    }
}

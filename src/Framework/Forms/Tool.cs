/*
 * Wraps a tool server created as a COM object from a ProgID and drives it entirely through
 * late-bound reflection calls. The constructor creates the server only when the options mark the
 * tool as active, initialises it through InitEx and then reads the interface object that every
 * later call goes through. The Set and Get methods forward to that interface object; when the tool
 * is inactive they do nothing or return empty defaults. Show brings the tool's window to the front
 * through user32, and Dispose closes the server.
 */
using System;

namespace LORREVEX.Framework.Forms {
    public class Tool {
        private readonly MainForm mainForm;
        private readonly bool hardwareActive;
        /// <summary>
        /// Both objects stay null when the tool is inactive, which is why every forwarding method
        /// checks Active first.
        /// </summary>
        private object server;
        private object serverInterface;
        private LORREVEX.Framework.Options.ToolOptions toolOptions;
        private LORREVEX.Framework.Logger.Logger logger;
        /// <summary>
        /// Used only by Show, together with SetActiveWindow, to raise the tool's window.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindow(nint hWnd);
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetActiveWindow", SetLastError = true)]
        public static extern nint SetActiveWindow(nint hWnd);
        public LORREVEX.Framework.Options.ToolOptions ToolOptions {
            get { return this.toolOptions; }
            private set { this.toolOptions = value; }
        }
        
        public LORREVEX.Framework.Logger.Logger Logger {
            get { return this.logger; }
            private set { this.logger = value; }
        }
        
        /// <summary>
        /// When Active is false, nothing is created and the fields are only stored. dataPath is
        /// used only to resolve a relative Setup path.
        /// </summary>
        public Tool(MainForm mainForm, LORREVEX.Framework.Logger.Logger logger, LORREVEX.Framework.Options.ToolOptions toolOptions, string dataPath, bool hardwareActive) {
            this.mainForm = mainForm;
            this.hardwareActive = hardwareActive;
            Type type = null;
            this.ToolOptions = toolOptions;
            this.Logger = logger;
            if (this.ToolOptions.Active) {
                try {
                    string setupPath;
                    setupPath = this.ToolOptions.Setup;
                    // An empty Setup is passed unchanged to InitEx. A relative value such as
                    // "scope.ini" with dataPath "C:\Data" becomes "C:\Data\scope.ini" and must
                    // exist, while rooted paths are passed on without an existence check.
                    if (setupPath != "") {
                        if (!System.IO.Path.IsPathRooted(setupPath)) {
                            setupPath = dataPath + "\\" + setupPath;
                            if (!System.IO.File.Exists(setupPath)) {
                                throw new Exception("Can't create toolmonitor: " + toolOptions.Tool + ". Path not exists: " + setupPath);
                            }
                        }
                    }
                    string toolName;
                    toolName = toolOptions.Tool;
                    string progId;
                    // The ProgID is built from the tool name, so "Scope" gives
                    // "LORREVEX.SCOPE.ScopeComServerInterface". The tool name must match the
                    // registered COM server exactly, including case in its last part.
                    progId = "LORREVEX." + toolName.ToUpper() + "." + toolName + "ComServerInterface";
                    // Returns null when the ProgID is not registered, which leads to the throw in
                    // the else branch.
                    type = Type.GetTypeFromProgID(progId);
                    if (type != null) {
                        this.server = Activator.CreateInstance(type);
                        // Reflection binds these fifteen arguments by position, so their order and
                        // types must match the server's InitEx exactly. Hardware is enabled only
                        // when both the constructor flag and the option are true.
                        this.InvokeMethod(this.server, "InitEx", new object[] { false, true, this.ToolOptions.ShowInTaskBar, this.ToolOptions.ToolWindow, this.ToolOptions.HideOnStartup, this.ToolOptions.ShowSplashScreen, setupPath, this.ToolOptions.Instance, this.ToolOptions.KeepWindowPositions, this.ToolOptions.TopMost, false, hardwareActive && this.ToolOptions.HardwareActive, mainForm.AssemblyTitle + " " + mainForm.Program.Instance, "", "" });
                        // The property name is built from the tool name, so "Scope" reads
                        // "ScopeInterface".
                        this.serverInterface = this.GetProperty(this.server, toolName + "Interface");
                        if (this.serverInterface == null) {
                            throw new Exception("Can't create toolmonitor: " + toolOptions.Tool);
                        }

                    }
                    else {
                        throw new Exception("Can't create toolmonitor: " + toolOptions.Tool);
                    }
                }
                catch (Exception ex) {
                    // Every failure in the try block, including the throws above, is wrapped once
                    // more, so callers get one exception with the cause as its inner exception.
                    throw new Exception("Can't create toolmonitor: " + toolOptions.ToolName, ex);
                }

            }

        }
        
        public void Dispose() {
            if (this.ToolOptions.Active) {
                // Close is sent only for an active tool, because an inactive one has no server
                // object.
                this.InvokeMethod(this.server, "Close");
            }
            this.server = null;
            // The server reference is cleared before the forced collection runs.
            GC.Collect();
        }

        public void Show() {
            if (this.ToolOptions.Active) {
                this.InvokeMethod(this.serverInterface, "Show");
                // The unboxing cast succeeds only if the server returns a boxed uint. The value is
                // widened through long before it becomes a window handle.
                uint windowHandle = (uint)this.InvokeMethod(this.serverInterface, "GetWindowHandle");
                Tool.SetActiveWindow((System.IntPtr)(long)windowHandle);
                Tool.SetForegroundWindow((System.IntPtr)(long)windowHandle);
            }
        }
        
        public object InvokeMethod(object target, string name, params object[] parms) {
            // The default binder resolves the member by name at run time, and exceptions thrown by
            // the target arrive wrapped in a TargetInvocationException.
            return target.GetType().InvokeMember(name, System.Reflection.BindingFlags.InvokeMethod, null, target, parms);
        }
        
        public object GetProperty(object target, string name) {
            // Passes an empty argument array, so only parameterless properties can be read.
            return target.GetType().InvokeMember(name, System.Reflection.BindingFlags.GetProperty, null, target, new object[]{});
        }
        
        /// <summary>
        /// SetEvent and the setters below silently skip the call when the tool is inactive.
        /// </summary>
        public void SetEvent(string name) {
            if (this.ToolOptions.Active) {
                this.InvokeMethod(this.serverInterface, "SetEvent", new object[] { name });
            }
        }
        
        public void SetValue(string name, string value) {
            if (this.ToolOptions.Active) {
                this.InvokeMethod(this.serverInterface, "SetValue", new object[] {name , value});
            }
        }
        
        public void SetStream(string name, double[] value) {
            if (this.ToolOptions.Active) {
                this.InvokeMethod(this.serverInterface, "SetStream", new object[]{name, value});
            }
        }
        
        public void SetStringStream(string name, string[] value) {
            if (this.ToolOptions.Active) {
                this.InvokeMethod(this.serverInterface, "SetStringStream", new object[]{name, value});
            }
        }
        
        public double GetValue(string name) {
            if (this.ToolOptions.Active) {
                // The getters cast the returned object directly, so the server must return exactly
                // a double here; otherwise the cast throws.
                return ((double)(this.InvokeMethod(this.serverInterface, "GetValue", new object[]{name})));
            }
            // Inactive tools yield a neutral default: 0 here, then "", empty arrays and
            // VirtualInterfaceType.None in the getters below.
            return 0;
        }
        
        public string GetString(string name) {
            if (this.ToolOptions.Active) {
                return ((string)(this.InvokeMethod(this.serverInterface, "GetString", new object[]{name})));
            }
            return "";
        }
        
        public double[] GetStream(string name) {
            if (this.ToolOptions.Active) {
                return ((double[])(this.InvokeMethod(this.serverInterface, "GetStream", new object[]{name})));
            }
            return new double[]{};
        }
        
        public string[] GetStringStream(string name) {
            if (this.ToolOptions.Active) {
                return ((string[])(this.InvokeMethod(this.serverInterface, "GetStringStream", new object[]{name})));
            }
            return new string[]{};
        }
        
        public VirtualInterfaceType GetInterfaceType(string name) {
            if (this.ToolOptions.Active) {
                return ((VirtualInterfaceType)(this.InvokeMethod(this.serverInterface, "GetInterfaceType", new object[]{name})));
            }
            return VirtualInterfaceType.None;
        }
    }
}

using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LORREVEX.Framework.Forms;

namespace LORREVEX.POWERSUPPLY
{
    /// <summary>
    /// The automation server started with -Embedding: it offers PowerSupplyComServerInterface to
    /// COM clients until the program ends. Where COM is missing (Mono) the reason is printed and
    /// the program ends with exit code 1.
    /// </summary>
    public class PowerSupplyComServer
    {
        private static readonly PowerSupplyComServer instance = new PowerSupplyComServer();

        public static PowerSupplyComServer Instance
        {
            get { return instance; }
        }

        public void Run()
        {
            try
            {
                RegistrationServices registrationServices = new RegistrationServices();
                int cookie = registrationServices.RegisterTypeForComClients(typeof(PowerSupplyComServerInterface), RegistrationClassContext.LocalServer, RegistrationConnectionType.MultipleUse);
                Application.Run();
                registrationServices.UnregisterTypeForComClients(cookie);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Can't start the automation server: " + e.Message);
                Environment.ExitCode = 1;
            }
        }
    }

    /// <summary>
    /// The automation object: InitEx starts the program on the calling thread, the
    /// PowerSupplyInterface property drives it and Close ends it.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("LORREVEX.POWERSUPPLY.PowerSupplyComServerInterface")]
    public class PowerSupplyComServerInterface
    {
        private MainForm mainForm;

        /// <summary>
        /// Starts the program.
        /// </summary>
        /// <param name="canClose">The user may close the main window.</param>
        /// <param name="hideOnExit">Closing the main window hides it.</param>
        /// <param name="showInTaskBar">The main window shows in the task bar.</param>
        /// <param name="toolWindow">The main window has a tool window frame.</param>
        /// <param name="hideOnStartup">The main window stays hidden until Show.</param>
        /// <param name="showSplashScreen">A splash screen is shown while starting.</param>
        /// <param name="setupPath">Setup file to start with, or empty.</param>
        /// <param name="instanceName">Instance name of the program.</param>
        /// <param name="keepWindowPositions">The windows keep their positions.</param>
        /// <param name="topMost">The main window stays on top.</param>
        /// <param name="p11">Reserved.</param>
        /// <param name="hardwareActive">The devices may be driven.</param>
        /// <param name="caller">Name of the calling program, shown in the title.</param>
        /// <param name="p14">Reserved.</param>
        /// <param name="p15">Reserved.</param>
        public void InitEx(bool canClose, bool hideOnExit, bool showInTaskBar, bool toolWindow, bool hideOnStartup, bool showSplashScreen, string setupPath, string instanceName, bool keepWindowPositions, bool topMost, bool p11, bool hardwareActive, string caller, string p14, string p15)
        {
            PowerSupplyProgram program = new PowerSupplyProgram(setupPath == string.Empty ? new[] { "-i", instanceName } : new[] { setupPath, "-i", instanceName });
            program.HardwareActive = hardwareActive;
            program.CanClose = canClose;
            program.HideOnExit = hideOnExit;
            mainForm = program.CreateMainForm();
            mainForm.ShowInTaskbar = showInTaskBar;
            mainForm.TopMost = topMost;
            if (toolWindow)
            {
                mainForm.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            }
            if (caller.Trim() != string.Empty)
            {
                mainForm.Text += " - " + caller.Trim();
            }
            // The window handle exists from the start, so that Close saves the setup even when
            // the window was never shown.
            mainForm.Handle.ToString();
            if (!hideOnStartup)
            {
                mainForm.Show();
            }
        }

        /// <summary>
        /// The interface object of the program.
        /// </summary>
        public PowerSupplyInterface PowerSupplyInterface
        {
            get { return new PowerSupplyInterface { MainForm = mainForm }; }
        }

        /// <summary>
        /// Ends the program; its setup is saved. An automation server ends with it.
        /// </summary>
        public void Close()
        {
            if (mainForm != null)
            {
                mainForm.ForceClose();
                mainForm.Dispose();
                mainForm = null;
                if (Application.MessageLoop)
                {
                    Application.ExitThread();
                }
            }
        }
    }
}

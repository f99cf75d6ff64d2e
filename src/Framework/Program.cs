using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LORREVEX.Framework.Forms;

namespace LORREVEX.Framework
{
    /// <summary>
    /// A named setup offered in the Presets menu; one without setup is a separator.
    /// </summary>
    internal class Preset
    {
        public string Name;
        public string Setup;
    }

    /// <summary>
    /// A program on the framework: a subclass names its interface, script, options and form
    /// types and its presets; <see cref="MainLoop"/> runs it.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Reads the command line: its first argument that is not a switch names a setup file to
        /// start with (relative to the data folder); "-i name" gives the instance name.
        /// </summary>
        /// <param name="args">Command line arguments, may be null.</param>
        public Program(string[] args)
        {
            Presets = new List<Preset>();
            StartUpSetup = string.Empty;
            Instance = string.Empty;
            HardwareActive = true;
            CanClose = true;
            args = args ?? new string[0];
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "-i" && i + 1 < args.Length)
                {
                    Instance = args[++i];
                }
                else if (!args[i].StartsWith("-") && StartUpSetup == string.Empty)
                {
                    StartUpSetup = args[i];
                }
            }
        }

        #region types and resources of the program
        public Type InterfaceType { get; set; }

        public Type ScriptType { get; set; }

        public Type OptionsDialogType { get; set; }

        public Type OptionsType { get; set; }

        public Type MainFormType { get; set; }

        /// <summary>
        /// The program's help document.
        /// </summary>
        public byte[] Help { get; set; }

        /// <summary>
        /// Help of the script interface, null when the program has none.
        /// </summary>
        public string InterfaceHelp { get; set; }

        /// <summary>
        /// General help document, null when the program has none.
        /// </summary>
        public byte[] GeneralHelp { get; set; }

        /// <summary>
        /// Name under which the program is licensed.
        /// </summary>
        public string LicenseProgramName { get; set; }

        /// <summary>
        /// The presets in menu order.
        /// </summary>
        internal List<Preset> Presets { get; private set; }

        protected void AddPreset(string name, string setup)
        {
            Presets.Add(new Preset { Name = name, Setup = setup });
        }

        protected void AddPresetSpace()
        {
            Presets.Add(new Preset { Name = string.Empty });
        }
        #endregion

        #region run
        /// <summary>
        /// Name of this instance of the program; empty for the only one.
        /// </summary>
        public string Instance { get; set; }

        /// <summary>
        /// Setup file named on the command line, or empty.
        /// </summary>
        public string StartUpSetup { get; set; }

        /// <summary>
        /// The devices may be driven; false disables every line.
        /// </summary>
        public bool HardwareActive { get; set; }

        /// <summary>
        /// Closing the main window ends the program.
        /// </summary>
        public bool CanClose { get; set; }

        /// <summary>
        /// Closing the main window hides it, when it may not close.
        /// </summary>
        public bool HideOnExit { get; set; }

        private string dataPath;

        /// <summary>
        /// Folder of the setup, the log and the help: LORREVEX/&lt;program&gt;[.&lt;instance&gt;] in the
        /// user's application data.
        /// </summary>
        public string DataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string name = MainFormType.Assembly.GetName().Name + (Instance == string.Empty ? string.Empty : "." + Instance);
                    dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LORREVEX", name);
                }
                return dataPath;
            }
            set { dataPath = value; }
        }

        /// <summary>
        /// Creates the main form and loads the start-up setup into it.
        /// </summary>
        public MainForm CreateMainForm()
        {
            MainForm mainForm = (MainForm)Activator.CreateInstance(MainFormType, this);
            mainForm.LoadStartUpSetup();
            return mainForm;
        }

        /// <summary>
        /// Runs the program until its main window closes.
        /// </summary>
        public void MainLoop()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(CreateMainForm());
        }
        #endregion
    }
}

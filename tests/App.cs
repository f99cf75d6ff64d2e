using System;
using System.IO;
using LORREVEX;
using LORREVEX.Forms;

namespace PowerSupply.Tests
{
    /// <summary>
    /// The program started the way PowerSupply.Main starts it, with its data folder in a
    /// temporary directory; an optional saved setup is put there first.
    /// </summary>
    internal sealed class App : IDisposable
    {
        public App(string setup = null, string dataPath = null, params string[] args)
        {
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "PowerSupplyTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            if (setup != null)
            {
                File.WriteAllText(Path.Combine(DataPath, "Setup.xml"), setup);
            }
            Program = new PowerSupplyProgram(args) { DataPath = DataPath };
            MainForm = (PowerSupplyMainForm)Program.CreateMainForm();
            MainForm.Show();
        }

        public string DataPath { get; private set; }

        public PowerSupplyProgram Program { get; private set; }

        public PowerSupplyMainForm MainForm { get; private set; }

        /// <summary>
        /// The log lines so far, as text.
        /// </summary>
        public string Log
        {
            get
            {
                string file = Path.Combine(DataPath, "PowerSupply.log");
                return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
            }
        }

        public void Dispose()
        {
            if (!MainForm.IsDisposed)
            {
                MainForm.Close();
                MainForm.Dispose();
            }
        }
    }
}

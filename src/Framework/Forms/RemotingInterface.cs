using System;

namespace LORREVEX.Framework.Forms
{
    /// <summary>
    /// The virtual interface of the main form, served by .NET remoting as "RemotingInterface" on
    /// the channels of the general options.
    /// </summary>
    public class RemotingInterface : MarshalByRefObject
    {
        /// <summary>
        /// The main form the calls reach.
        /// </summary>
        internal static MainForm MainForm { get; set; }

        /// <summary>
        /// The served object lives as long as the program.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public string[] GetNames()
        {
            return MainForm.GetVirtualInterfaceNames();
        }

        public void SetEvent(string name)
        {
            MainForm.VirtualSetEvent(name, false, false);
        }

        public void SetValue(string name, string value)
        {
            MainForm.VirtualSetValue(name, value, false, false);
        }

        public double GetValue(string name)
        {
            double value;
            MainForm.VirtualGetValue(name, out value, false, false);
            return value;
        }
    }
}

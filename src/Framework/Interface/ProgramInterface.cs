using System;
using System.Globalization;
using System.Runtime.InteropServices;
using LORREVEX.Framework.Forms;

namespace LORREVEX.Framework.Interface
{
    /// <summary>
    /// What scripts and client programs use to drive a program by name: the main form's virtual
    /// interface, and its window.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class ProgramInterface
    {
        /// <summary>
        /// The main form driven.
        /// </summary>
        public MainForm MainForm { get; set; }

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

        /// <summary>
        /// A value as text.
        /// </summary>
        public string GetString(string name)
        {
            return GetValue(name).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets each value of a stream, named name[0], name[1], ...
        /// </summary>
        public void SetStream(string name, double[] value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                SetValue(name + "[" + i + "]", value[i].ToString(CultureInfo.InvariantCulture));
            }
        }

        public void SetStringStream(string name, string[] value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                SetValue(name + "[" + i + "]", value[i]);
            }
        }

        /// <summary>
        /// Reads the values of a stream, named name[0], name[1], ... up to the first unknown one.
        /// </summary>
        public double[] GetStream(string name)
        {
            System.Collections.Generic.List<double> values = new System.Collections.Generic.List<double>();
            double value;
            while (MainForm.VirtualGetValue(name + "[" + values.Count + "]", out value, true, false) > 0)
            {
                MainForm.VirtualGetValue(name + "[" + values.Count + "]", out value, false, false);
                values.Add(value);
            }
            return values.ToArray();
        }

        public string[] GetStringStream(string name)
        {
            return Array.ConvertAll(GetStream(name), v => v.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Whether a name is an event, a value or unknown.
        /// </summary>
        public VirtualInterfaceType GetInterfaceType(string name)
        {
            double value;
            if (MainForm.VirtualSetEvent(name, true, false) > 0)
            {
                return VirtualInterfaceType.Event;
            }
            if (MainForm.VirtualGetValue(name, out value, true, false) > 0)
            {
                return VirtualInterfaceType.Value;
            }
            return VirtualInterfaceType.None;
        }

        /// <summary>
        /// Shows the main window.
        /// </summary>
        public void Show()
        {
            MainForm.Invoke(new Action(() => { MainForm.Show(); MainForm.Activate(); }));
        }

        /// <summary>
        /// Handle of the main window.
        /// </summary>
        public uint GetWindowHandle()
        {
            return (uint)(long)(IntPtr)MainForm.Invoke(new Func<IntPtr>(() => MainForm.Handle));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LORREVEX.Framework.Forms
{
    /// <summary>
    /// Base of every window of the framework: its main menu entry and the names it offers to the
    /// virtual interface.
    /// </summary>
    public class LORREVEXForm : Form
    {
        private readonly List<string> virtualInterfaceNames = new List<string>();

        /// <summary>
        /// Menu entry that shows the window.
        /// </summary>
        public ToolStripItem MainMenuItem { get; set; }

        /// <summary>
        /// Names of the events and values the window handles.
        /// </summary>
        public IList<string> VirtualInterfaceNames
        {
            get { return virtualInterfaceNames.AsReadOnly(); }
        }

        /// <summary>
        /// Tears the window down before the main form drops it.
        /// </summary>
        public virtual void Deinitialize()
        {
            MainMenuItem = null;
            Dispose();
        }

        /// <summary>
        /// Declares the window's virtual interface names; an override calls the base first and
        /// then <see cref="RegisterVirtualInterfaceName"/> for each name.
        /// </summary>
        public virtual void RegisterVirtualInterface()
        {
            virtualInterfaceNames.Clear();
        }

        /// <summary>
        /// Declares a name of an event or value the window handles.
        /// </summary>
        protected void RegisterVirtualInterfaceName(string name)
        {
            if (!virtualInterfaceNames.Contains(name))
            {
                virtualInterfaceNames.Add(name);
            }
        }
    }

    /// <summary>
    /// Kind of a virtual interface name.
    /// </summary>
    public enum VirtualInterfaceType
    {
        None,
        Event,
        Value
    }

    /// <summary>
    /// A value of a user screen control kept with the setup.
    /// </summary>
    [Serializable]
    public class UserControlPersistValue
    {
        public UserControlPersistValue()
        {
            Name = string.Empty;
            Value = string.Empty;
        }

        /// <summary>
        /// Name of the control.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Its persistent property's value.
        /// </summary>
        public string Value { get; set; }
    }
}

using System.Runtime.InteropServices;

namespace LORREVEX.Framework.Interface
{
    /// <summary>
    /// Base of user scripts: the script engine hands each script the program's interface object.
    /// </summary>
    [ComVisible(true)]
    public class Script
    {
        /// <summary>
        /// The program's interface object (an instance of Program.InterfaceType).
        /// </summary>
        public object Interface { get; set; }
    }
}

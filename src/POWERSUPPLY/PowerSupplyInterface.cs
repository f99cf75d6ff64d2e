using System.Runtime.InteropServices;
using LORREVEX.Framework.Interface;

namespace LORREVEX.POWERSUPPLY
{
    /// <summary>
    /// What user scripts and client programs use to drive the power supply program: its virtual
    /// interface by name (main form: Open, Close, Reset; Settings: PowerOn, PowerOff, Voltage,
    /// Current, Fan, Sense; meters: ScaleFactorIndex), as "Window.Name" for a window's names.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PowerSupplyInterface : ProgramInterface
    {
    }
}

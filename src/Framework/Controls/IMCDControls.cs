namespace LORREVEX.Framework.Controls
{
    /// <summary>
    /// A control that can be driven through the virtual interface: it names the event it raises
    /// and carries the value it shows both as a number and as text.
    /// </summary>
    public interface IMCDControlsVirtualInterfaceSupport
    {
        /// <summary>
        /// Name of the control's own event that reports a change, e.g. "CheckedChanged".
        /// </summary>
        string Event { get; }

        /// <summary>
        /// Virtual interface name fired as an event when the control changes.
        /// </summary>
        string SetEvent { get; set; }

        /// <summary>
        /// Virtual interface name that receives DoubleValue when the control changes.
        /// </summary>
        string SetValue { get; set; }

        /// <summary>
        /// Virtual interface name that receives StringValue when the control changes.
        /// </summary>
        string SetString { get; set; }

        /// <summary>
        /// The control's value as a number.
        /// </summary>
        double DoubleValue { get; set; }

        /// <summary>
        /// The control's value as text.
        /// </summary>
        string StringValue { get; set; }
    }

    /// <summary>
    /// A control whose value can be kept between runs.
    /// </summary>
    public interface IMCDControlsPersistValueSupport
    {
        /// <summary>
        /// True when the value is to be kept.
        /// </summary>
        bool Persistent { get; set; }

        /// <summary>
        /// Name of the control property that holds the kept value, e.g. "Checked".
        /// </summary>
        string PersistentProperty { get; }
    }
}

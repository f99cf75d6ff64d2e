namespace LORREVEX.Framework.Visualization
{
    /// <summary>
    /// Handler of the visualization controls' events, e.g. AnalogOutputControl.StateChanged.
    /// </summary>
    /// <param name="sender">The control that raised the event.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void EventHandler(object sender, System.EventArgs e);
}

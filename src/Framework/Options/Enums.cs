namespace LORREVEX.Framework.Options
{
    /// <summary>
    /// Verbosity of the line traffic trace. A message is traced when its level is at most the
    /// level set in the trace options, so the cyclic and streaming levels are the last to show.
    /// </summary>
    public enum TraceLevel
    {
        Minimum,
        Normal,
        Medium,
        NormalFlood,
        Cyclic,
        Verbose,
        Streaming
    }

    /// <summary>
    /// Level of a log line.
    /// </summary>
    public enum LogLevel
    {
        Debug,
        Info,
        Warning,
        CriticalWarning,
        Error,
        ErrorTrace
    }

    /// <summary>
    /// Test mode of the program; a control is enabled when the mode is at least its allowed mode.
    /// </summary>
    public enum TestMode
    {
        None,
        Test,
        Service
    }

    /// <summary>
    /// User level; a control is enabled when the level is at least its allowed level.
    /// </summary>
    public enum UserLevel
    {
        Operator,
        Engineer,
        Administrator
    }
}

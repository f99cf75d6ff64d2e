using System;
using System.IO;
using LORREVEX.Framework.Options;

namespace LORREVEX.Framework.Logger
{
    /// <summary>
    /// Handler of a log line.
    /// </summary>
    public delegate void LogEventHandler(object sender, LogEventArgs e);

    /// <summary>
    /// A log line.
    /// </summary>
    public class LogEventArgs : EventArgs
    {
        public LogEventArgs(DateTime time, LogLevel level, string source, string message)
        {
            Time = time;
            Level = level;
            Source = source;
            Message = message;
        }

        public DateTime Time { get; private set; }

        public LogLevel Level { get; private set; }

        public string Source { get; private set; }

        public string Message { get; private set; }

        public override string ToString()
        {
            return string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2}\t{3}", Time, Level, Source, Message);
        }
    }

    /// <summary>
    /// Logs lines with time, level and source: to its window, to the LogEvent handlers and to the
    /// log file &lt;LogPath&gt;/&lt;FileName&gt;.log. Lines below the level of the options are dropped.
    /// </summary>
    public class Logger
    {
        private readonly LoggerOptions options;
        private readonly object fileLock = new object();

        public Logger(LoggerOptions options, string monitorName)
        {
            this.options = options;
            LogMonitor = new LogMonitor(monitorName);
        }

        /// <summary>
        /// Folder of the log file.
        /// </summary>
        public string LogPath { get; set; }

        /// <summary>
        /// Name of the log file without extension.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// The log window.
        /// </summary>
        public LogMonitor LogMonitor { get; private set; }

        /// <summary>
        /// Raised for every line logged.
        /// </summary>
        public event LogEventHandler LogEvent;

        public void Log(string source, LogLevel level, Exception e)
        {
            Log(source, level, e.Message);
        }

        public void Log(string source, LogLevel level, string message)
        {
            if (level < options.LogLevel)
            {
                return;
            }
            LogEventArgs line = new LogEventArgs(DateTime.Now, level, source, message);
            LogMonitor.Add(line);
            if (!string.IsNullOrEmpty(LogPath) && !string.IsNullOrEmpty(FileName))
            {
                lock (fileLock)
                {
                    Directory.CreateDirectory(LogPath);
                    File.AppendAllText(Path.Combine(LogPath, FileName + ".log"), line + Environment.NewLine);
                }
            }
            LogEventHandler handler = LogEvent;
            if (handler != null)
            {
                handler(this, line);
            }
        }
    }
}

/*
 * Colours the form by the logger's events: red on an error or worse, and yellow on a warning
 * unless it is already red. The colour therefore only rises until a click sets it back to green.
 * The form subscribes in the constructor and unsubscribes in Deinitialize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LORREVEX.Framework.Logger;
using LORREVEX.Framework.Options;

namespace LORREVEX.Framework.Forms
{
    /// <summary>
    /// A light showing the worst log level since it was last cleared: green, yellow for warnings,
    /// red for errors. A click clears it.
    /// </summary>
    public class StatusLight : DockForm
    {
        private readonly Logger.Logger logger;

        public StatusLight(Logger.Logger logger, Trace trace, StatusLightOptions statusLightOptions)
        {
            this.logger = logger;
            Text = "Status light";
            ClientSize = new Size(120, 120);
            BackColor = Color.Green;
            Click += (sender, e) => BackColor = Color.Green;
            logger.LogEvent += OnLog;
        }

        public override void Deinitialize()
        {
            logger.LogEvent -= OnLog;
            base.Deinitialize();
        }

        private void OnLog(object sender, LogEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                // Log events may arrive on other threads; BeginInvoke reruns this handler on the
                // UI thread without making the logger wait.
                BeginInvoke(new LogEventHandler(OnLog), sender, e);
                return;
            }
            if (e.Level >= LogLevel.Error)
            {
                BackColor = Color.Red;
            }
            else if (e.Level >= LogLevel.Warning && BackColor != Color.Red)
            {
                BackColor = Color.Yellow;
            }
        }
    }
}

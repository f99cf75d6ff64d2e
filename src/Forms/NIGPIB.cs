/*
 * Implements a Line that talks to one instrument over GPIB through the NI-488.2 .NET classes,
 * holding a Board and a Device for the configured board id and primary address. OpenPort creates
 * both lazily, and PortWrite, PortRead and Clear call it first, so the port opens on first use.
 * ClosePort disposes and nulls both, which is also how a failed open is rolled back. Each
 * operation checks the device status for the Error flag and throws with the status text. When the
 * line options are inactive, every operation does nothing and reads return an empty string.
 */
using System;
using System.Windows.Forms;
using LORREVEX.Framework.Options;
using System.ComponentModel;
using LORREVEX.Framework.Forms;

namespace LORREVEX.Forms
{
    public class NIGPIB : Line
    {
        /// <summary>
        /// Non-null exactly while the port counts as open; IsOpen, UpdateStatus and the early
        /// return in OpenPort all test this field.
        /// </summary>
        private NationalInstruments.NI4882.Device portHandle;
        private NationalInstruments.NI4882.Board gpibBoard;

        /// <summary>
        /// Disposes only the designer container; the GPIB objects are released by ClosePort.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "Form1";
        }


        public NIGPIB(Framework.Logger.Logger logger, Trace trace, string title, LineOptions lineOptions, int instance) :
            base(logger, trace, title, lineOptions, instance, false, "", false, "Type", new string[] { }, false, "Type2", new string[] { }, false, "", false, "", false, "", new string[] { "Time", "Type", "Data", "Comment" }, new int[] { 60, 60, 180, 120 }, false, false, true, false, "", false, false, true)
        {
        }

        public NIGPIB() : base() { }

        public override void OpenPort(bool forceReconnect)
        {
            if (LineOptions.IsActive())
            {
                // Force reconnect
                if (forceReconnect) ClosePort();
                // Already open
                if (portHandle != null) return;
                // Open port
                try
                {
                    // Board and device both get a 3 s I/O timeout and assert EOI on the last
                    // written byte. A device clear and status check follow before the listener
                    // check.
                    gpibBoard = new NationalInstruments.NI4882.Board(LineOptions.BoardId);
                    gpibBoard.IOTimeout = NationalInstruments.NI4882.TimeoutValue.T3s;
                    gpibBoard.SetEndOnWrite = (true);
                    portHandle = new NationalInstruments.NI4882.Device(LineOptions.BoardId, (byte)LineOptions.PrimaryAddress);                        
                    portHandle.IOTimeout = NationalInstruments.NI4882.TimeoutValue.T3s;
                    portHandle.SetEndOnWrite = (true);
                    portHandle.Clear();
                    NationalInstruments.NI4882.GpibStatusFlags status = portHandle.GetCurrentStatus();
                    if((status & NationalInstruments.NI4882.GpibStatusFlags.Error) == NationalInstruments.NI4882.GpibStatusFlags.Error) throw new Exception("GPIB status error on clear: " + status);
                    // FindListener confirms that something answers at the primary address. If not,
                    // the catch below closes both handles, so portHandle stays null and the next
                    // call retries the open.
                    if (!gpibBoard.FindListener(new NationalInstruments.NI4882.Address((byte)LineOptions.PrimaryAddress))) throw new Exception("Listener " + LineOptions.PrimaryAddress + " not available!");
                }
                catch
                {
                    // Rolls back a half-built open, then rethrows the original exception
                    // unchanged.
                    ClosePort();
                    throw;
                }
                // Logging
                Logger.Log(this.GetType().ToString(), LogLevel.Info, "Port open");
            }
            // base
            base.OpenPort(forceReconnect);
        }

        /// <summary>
        /// Runs the base close first, then disposes board and device. Each handle is null-checked,
        /// so calling this when already closed only re-enables buttons.
        /// </summary>
        public override void ClosePort()
        {
            // base
            base.ClosePort();
            if (LineOptions.IsActive())
            {
                // close port
                if (gpibBoard != null)
                {
                    gpibBoard.Dispose();
                    gpibBoard = null;
                }
                if (portHandle != null)
                {
                    portHandle.Dispose();
                    portHandle = null;
                }
                // enable buttons
                EnableButtons();
            }
        }

        /// <summary>
        /// Logs the message before sending, so a failed write still appears in the trace. A newline
        /// is appended as terminator, and the return value is always empty.
        /// </summary>
        public override string PortWrite(Framework.Options.TraceLevel traceLevel, string name, string message, string comment, int writeTimeout, string endOfString)
        {
            if (LineOptions.IsActive())
            {
                try
                {
                    Logging(traceLevel, message, false, true, comment);
                    OpenPort(false);
                    portHandle.Wait(NationalInstruments.NI4882.GpibStatusFlags.IOComplete);
                    portHandle.Write(message + '\n');
                    NationalInstruments.NI4882.GpibStatusFlags status = portHandle.GetCurrentStatus();
                    if ((status & NationalInstruments.NI4882.GpibStatusFlags.Error) == NationalInstruments.NI4882.GpibStatusFlags.Error) throw new Exception("GPIB status error on write: " + status); 
                }
                catch (Exception e)
                {
                    // Writes to the form's log only when called on the UI thread; from other
                    // threads the exception is just rethrown.
                    if (!InvokeRequired) AddLogLine(e.Message);
                    throw;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// readTimeout, count, endOfString and messageType are not used. One ReadString call
        /// returns the reply under the 3 s device timeout, with trailing newlines trimmed, so "1\n"
        /// becomes "1".
        /// </summary>
        public override string PortRead(Framework.Options.TraceLevel traceLevel, string name, string comment, int readTimeout, int count, string endOfString, bool throwTimeoutException, string messageType)
        {
            if (LineOptions.IsActive())
            {
                try
                {
                    OpenPort(false);
                    portHandle.Wait(NationalInstruments.NI4882.GpibStatusFlags.IOComplete);
                    string returnValue = portHandle.ReadString().TrimEnd(new char[] { '\n' });
                    Logging(traceLevel, returnValue, false, false, comment);
                    NationalInstruments.NI4882.GpibStatusFlags status = portHandle.GetCurrentStatus();
                    if ((status & NationalInstruments.NI4882.GpibStatusFlags.Error) == NationalInstruments.NI4882.GpibStatusFlags.Error) throw new Exception("GPIB status error on read: " + status);
                    return returnValue;
                }
                catch (Exception e)
                {
                    if (!InvokeRequired) AddLogLine(e.Message);
                    throw;
                }
            }
            return string.Empty;
        }

        public override bool IsOpen()
        {
            if (LineOptions.IsActive())
            {
                if (portHandle != null) return true;
            }
            return false;
        }

        protected override void UpdateStatus()
        {
            // Three states: handle present, line active but not open, or line inactive.
            infoTextBox.Text = portHandle != null ? "Port open" : IsActive() ? "Port closed" : "Port not active";
        }

        /// <summary>
        /// Opens the port if needed, sends a GPIB device clear, and throws when the status then
        /// shows an error.
        /// </summary>
        public override void Clear()
        {
            if (LineOptions.IsActive())
            {
                Logging(Framework.Options.TraceLevel.Streaming, "Clear", false, true, "");
                OpenPort(false);
                portHandle.Clear();
                NationalInstruments.NI4882.GpibStatusFlags status = portHandle.GetCurrentStatus();
                if ((status & NationalInstruments.NI4882.GpibStatusFlags.Error) == NationalInstruments.NI4882.GpibStatusFlags.Error) throw new Exception("GPIB status error on clear: " + status);
            }
        }
    }
}

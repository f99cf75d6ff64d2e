/*
 * Acts as a communication line whose traffic goes to the script engine's active PowerSupplyScript
 * instead of a hardware port. Writes are logged and passed to the script's OnWrite, and reads
 * return and log the script's OnRead result. Both open the line first, and portIsOpen ensures the
 * script's OnOpen runs once until ClosePort or a forced reconnect. When the line options are
 * inactive, writes and reads return an empty string without touching the script.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using LORREVEX.Framework.Forms;
using LORREVEX.Framework.Logger;
using LORREVEX.Framework.Options;
using LORREVEX.POWERSUPPLY;

namespace LORREVEX.Forms
{
    internal class UserDefinedPowerSupplyLine : Line
    {
        /// <summary>
        /// Set only after the script's OnOpen returns, so if OnOpen throws, the next open attempt
        /// calls it again.
        /// </summary>
        private bool portIsOpen;

        /// <summary>
        /// The column headers and widths are chosen by the same condition: six columns when
        /// IsSerIOModul and VariableSerIOAddress are both set, four otherwise.
        /// </summary>
        public UserDefinedPowerSupplyLine(
            Logger logger,
            Trace trace,
            string title, 
            LineOptions lineOptions, 
            int instance,
            ScriptEngine scriptEngine)
            : base(
                logger,
                trace,
                title,
                lineOptions,
                instance, 
                !lineOptions.IsSerIOModul,
                string.Empty, 
                false,
                "Type",
                new string[] { },
                false,
                "Type2",
                new string[] { },
                lineOptions.IsSerIOModul,
                lineOptions.IsSerIOModul && lineOptions.VariableSerIOAddress ? "Address" : lineOptions.IsSerIOModul ? "Command" : string.Empty,
                lineOptions.IsSerIOModul && lineOptions.VariableSerIOAddress,
                lineOptions.IsSerIOModul && lineOptions.VariableSerIOAddress ? "Command" : string.Empty,
                false,
                string.Empty,
                lineOptions.IsSerIOModul && lineOptions.VariableSerIOAddress ? new string[] { "Time", "Type", "Address", "Command", "Data", "Comment" } : new string[] { "Time", "Type", "Data", "Comment" },
                lineOptions.IsSerIOModul && lineOptions.VariableSerIOAddress ? new int[] { 60, 60, 60, 60, 180, 120 } : new int[] { 60, 60, 180, 120 },
                true,
                false,
                true,
                false,
                string.Empty,
                false,
                false,
                true,
                scriptEngine)
        {}

        public override void OpenPort(bool forceReconnect)
        {
            if (this.LineOptions.IsActive())
            {
                // Closing first clears portIsOpen, so the script's OnOpen runs again below.
                if (forceReconnect)
                    this.ClosePort();

                // Once open, this returns before base.OpenPort. The base call is reached when the
                // line is inactive or on the call that just opened it.
                if (this.portIsOpen)
                    return;

                GetPowerSupplyScript().OnOpen();

                this.Logging(TraceLevel.Normal, "Open port", "Open", string.Empty, Color.Brown, false);
                this.portIsOpen = true;
            }
            base.OpenPort(forceReconnect);
        }

        public override void ClosePort()
        {
            // The base line closes first; the script's OnClose runs only if OnOpen had run.
            // Buttons are refreshed in every case.
            base.ClosePort();
            if (this.LineOptions.IsActive())
            {
                if (this.portIsOpen)
                {
                    this.Logging(TraceLevel.Normal, "Close port", "Close", string.Empty, Color.Brown, false);

                    GetPowerSupplyScript().OnClose();

                    this.portIsOpen = false;
                }
            }
            this.EnableButtons();
        }

        public override string PortWrite(TraceLevel traceLevel, string name, string message, string comment, int writeTimeout, string endOfString)
        {
            if (this.LineOptions.IsActive())
            {
                this.Logging(traceLevel, message, false, true, comment);
                // Every write opens the line on demand, so the first write triggers the script's
                // OnOpen.
                this.OpenPort(false);

                GetPowerSupplyScript().OnWrite(message);
            }
            return string.Empty;
        }

        public override string PortRead(TraceLevel traceLevel, string name, string comment, int readTimeout, int count, string endOfString, bool throwTimeoutException, string messageType)
        {
            if (this.LineOptions.IsActive())
            {
                this.OpenPort(false);

                PowerSupplyScript script = GetPowerSupplyScript();
                string response = script.OnRead();
                this.Logging(traceLevel, response, false, false, comment);

                return response;
            }
            else
            return string.Empty;
        }

        /// <summary>
        /// Neither query checks IsActive or opens the line; both throw if there is no active
        /// PowerSupplyScript.
        /// </summary>
        public override bool DataAvailable()
        {
            return GetPowerSupplyScript().OnDataAvailable();
        }

        public override int BytesAvailable()
        {
            return GetPowerSupplyScript().OnBytesAvailable();
        }

        public override bool IsOpen()
        {
            if (this.LineOptions.IsActive())
            {
                if (this.portIsOpen)
                    return true;
            }
            return false;
        }

        protected override void UpdateStatus()
        {
            this.infoTextBox.Text = this.portIsOpen ? "open" : "closed";
        }

        public override void Clear()
        {
            if (this.LineOptions.IsActive())
            {
                this.OpenPort(false);

                GetPowerSupplyScript().OnClear();
            }
        }

        private PowerSupplyScript GetPowerSupplyScript()
        {
            // Looked up on every call, so a change of active script takes effect on the next call.
            // A script of another type yields null and the same exception.
            PowerSupplyScript script = this.ScriptEngine.GetActiveUserScript() as PowerSupplyScript;
            if (script == null)
                throw new Exception("Can't open user defined power supply, no user script defined.");

            return script;
        }

    }
}

/*
 * Drives a programmable supply whose outputs are picked by number, sending SCPI text commands over
 * a Line to implement the PowerSupply hooks for voltage, current limit, output switching, reset
 * and measurement. Each setter selects the output with INST:NSEL, writes the setting, queries it
 * back and throws if the reply does not match. The isRS232 flag, fixed at construction, sets the
 * handshake. On RS-232 each hook clears the line, re-sends SYST:REM, and ReceiveOPC only waits 200
 * ms; otherwise ReceiveOPC polls *OPC? between commands. The sense, fan, open and close hooks do
 * nothing.
 */
using System;

namespace LORREVEX.Forms
{
    /// <summary> 
    /// AgilentE3649A 
    /// </summary>
    public class AgilentE3649A : PowerSupply
    {
        /// <summary>
        /// Milliseconds ReceiveOPC sleeps before each check. It is set to 200 only for RS-232;
        /// otherwise it keeps the default 0, so the sleep just yields.
        /// </summary>
        private readonly int readDelay;
        /// <summary>
        /// Chooses the handshake. On RS-232 every operation first clears the line and sends
        /// SYST:REM, and ReceiveOPC only waits; otherwise ReceiveOPC queries *OPC?.
        /// </summary>
        private readonly bool isRS232;

        /// <summary> 
        /// Constructor class
        /// </summary>
        /// <param name="communication">Communication line instance</param>
        public AgilentE3649A(LORREVEX.Framework.Forms.Line communication, bool isRS232) : 
            base(communication)
        {
            this.isRS232 = isRS232;
            // Limits stored on the PowerSupply base: 50 V and 7 A.
            VoltageMaximum = 50.0;
            CurrentMaximum = 7.0;
            if (isRS232) readDelay = 200;
        }

        /// <summary> 
        /// Override the OnSetPower method
        /// </summary>
        /// <param name="value">New voltage value</param>
        /// <param name="powerOn">Set on/off status</param>
        /// <param name="channel">Power supply channel</param>
        protected override void OnSetPower(double value, int channel, bool powerOn)
        {
            // Over RS-232 the line is cleared and remote mode re-sent before every command
            // sequence; the same prologue opens each active hook in this class.
            if (isRS232)
            {
                Communication.Clear();
                SetRemote();
            }
            // Fixed invariant format with three decimals: 5 becomes "05.000" and 12.3456 becomes
            // "12.346". The final check compares against this rounded text, not against value.
            string newvoltage = value.ToString("00.000", System.Globalization.CultureInfo.InvariantCulture);
            ReceiveOPC();
            // Channels are zero-based here but one-based on the instrument: channel 0 sends
            // "INST:NSEL 1".
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "INST:NSEL " + (channel + 1), "Select Supply " + (channel + 1), 0, "");
            ReceiveOPC();
            // Chooses HIGH or LOW range from the target voltage before the voltage itself is
            // written.
            CheckVoltRange(value);
            ReceiveOPC();
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "VOLT " + newvoltage, "Set voltage", 0, "");
            ReceiveOPC();
            // VOLT? returns the programmed setpoint, not a measurement, so this confirms the
            // write.
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "VOLT?", "Read voltage", 0, "");
            string returnValue = Communication.PortRead(Framework.Options.TraceLevel.Normal, "", "Read voltage response", 0, 0, "", true, "");
            double convertedResponse;
            try
            {
                convertedResponse = Double.Parse(returnValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                // Any parse failure, including an empty reply, is reported as a bare Parse Error
                // without the reply text.
                throw new Exception("Parse Error");
            }
            convertedResponse = Math.Round(convertedResponse, 5);
            if (returnValue.Length < 5) throw new Exception(String.Format("Invalid response: {0}", returnValue));
            // Example: value 12.3456 sends "12.346". A readback of 12.346 passes, while 12.345
            // differs by 0.001 and throws.
            if (Math.Abs(Double.Parse(newvoltage, System.Globalization.CultureInfo.InvariantCulture) - convertedResponse) > 0.0001) throw new Exception(String.Format("Set voltage error (aim: {0}, value: {1})", value, convertedResponse));
        }

        /// <summary>
        /// Same select, write and readback sequence as OnSetPower, but with no completion wait
        /// before INST:NSEL and no range switching. Four decimals are sent, so 1.23456 becomes
        /// "01.2346".
        /// </summary>
        protected override void OnSetCurrent(double value, int channel, bool powerOn)
        {
            if (isRS232)
            {
                Communication.Clear();
                SetRemote();
            }
            string newcurrent = value.ToString("00.0000", System.Globalization.CultureInfo.InvariantCulture);
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "INST:NSEL " + (channel + 1), "Select Supply " + (channel + 1), 0, "");
            ReceiveOPC();
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "CURR " + newcurrent, "Set maximum current", 0, "");
            ReceiveOPC();
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "CURR?", "Read maximum current", 0, "");
            string returnValue = Communication.PortRead(Framework.Options.TraceLevel.Normal, "", "Read maximum current response", 0, 0, "", true, "");
            double convertedResponse;
            try
            {
                convertedResponse = Double.Parse(returnValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                throw new Exception("Parse Error");
            }
            convertedResponse = Math.Round(convertedResponse, 5);
            if (returnValue.Length < 5) throw new Exception(String.Format("Invalid response: {0}", returnValue));
            // Compares against the unformatted value. For 1.23456 a readback of 1.2346 differs by
            // 0.00004 and passes, because four-decimal formatting shifts a value by at most
            // 0.00005.
            if (Math.Abs(value - convertedResponse) > 0.0001) throw new Exception(String.Format("Set maximum current error (aim: {0}, value: {1})", newcurrent, returnValue));
        }

        /// <summary>
        /// Selects the channel, switches its output and reads OUTP? back, expecting 1 for on and 0
        /// for off.
        /// </summary>
        protected override void OnEnable(bool value, int channel)
        {
            if (isRS232)
            {
                Communication.Clear();
                SetRemote();
            }
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "INST:NSEL " + (channel + 1), "Select Supply " + (channel + 1), 0, "");
            ReceiveOPC();
            Int16 desired;
            if (value)
            {
                Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "OUTP ON", "Power on", 0, "");
                desired = 1;
            }
            else
            {
                Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "OUTP OFF", "Power off", 0, "");
                desired = 0;
            }
            ReceiveOPC();
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "OUTP?", "Read power status", 0, "");
            string returnValue = Communication.PortRead(Framework.Options.TraceLevel.Normal, "", "Read power status response", 0, 0, "", true, "");
            // Convert.ToInt16 throws FormatException on a non-numeric or empty reply, so such
            // replies never reach the on/off comparison.
            int responseInt = Convert.ToInt16(returnValue);
            if (responseInt != desired) throw new Exception(String.Format("Set on/off error (aim: {0}, value: {1})", desired, responseInt));
        }

        /// <summary> 
        /// Override the OnSetSense method
        /// </summary>
        /// <param name="sense">New sense state</param>
        protected override void OnSetSense(bool sense, int channel, bool powerOn)
        {
        }

        /// <summary> 
        /// Override the OnSetFan method
        /// </summary>
        /// <param name="fan">New fan state</param>
        protected override void OnSetFan(bool fan, int channel, bool powerOn)
        {
        }

        /// <summary>
        /// channel is not used. *RST and *CLS act on the whole instrument, and afterwards OUTP?
        /// must read 0.
        /// </summary>
        protected override void OnReset(int channel)
        {
            if (isRS232)
            {
                Communication.Clear();
                SetRemote();
            }
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "*RST", "Reset", 0, "");
            // Fixed one-second pause after *RST before the completion check.
            System.Threading.Thread.Sleep(1000);
            ReceiveOPC();
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "*CLS", "Clear System", 0, "");
            ReceiveOPC();
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "OUTP?", "Read power status", 0, "");
            string returnValue = Communication.PortRead(Framework.Options.TraceLevel.Normal, "", "Read power status response", 0, 0, "", true, "");
            Int32 responseInt = Convert.ToInt32(returnValue);
            if (responseInt != 0) throw new Exception(String.Format("Reset error (response: {0})", returnValue));
        }

        /// <summary>
        /// Inputs of 35 V or more select HIGH and anything below selects LOW: 35.0 gives HIGH,
        /// 34.999 gives LOW.
        /// </summary>
        private void CheckVoltRange(double inValue)
        {
            if (inValue >= 35)
            {
                SetVoltageRange("HIGH");
            }
            else
            {
                SetVoltageRange("LOW");
            }
        }

        /// <summary>
        /// Sends SYST:REM, clearing the line first on RS-232; callers that already cleared it clear
        /// again here.
        /// </summary>
        private void SetRemote()
        {
            if (isRS232) Communication.Clear();
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "SYST:REM", "Get System Error", 0, "");
        }

        /// <summary>
        /// Sends VOLT:RANG with the given word. It repeats the RS-232 clear-and-remote prologue
        /// because OnSetPower calls it mid-sequence.
        /// </summary>
        private void SetVoltageRange(string voltageRange)
        {
            if (isRS232)
            {
                Communication.Clear();
                SetRemote();
            }
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "VOLT:RANG " + voltageRange, "Set Voltage Range " + voltageRange, 0, "");
        }

        /// <summary>
        /// Called between commands. It always sleeps readDelay; only when not on RS-232 does it
        /// query *OPC? and require the reply to parse to exactly 1, so text, 0 or a read failure
        /// raises an exception.
        /// </summary>
        private void ReceiveOPC()
        {
            System.Threading.Thread.Sleep(readDelay);
            if (!isRS232)
            {
                Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "*OPC?", "Get OPC State", 0, "");
                string returnValue = Communication.PortRead(Framework.Options.TraceLevel.Normal, "", "Read operation complete response", 0, 0, "", true, "");
                int responseInt;
                try
                {
                    // NumberStyles.Any tolerates surrounding whitespace and a sign, so "+1" and "
                    // 1" both parse as 1.
                    responseInt = Int32.Parse(returnValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    throw new Exception(String.Format("Set operation complete error (response: {0}, Exception: {1})", returnValue, e.Message));
                }
                if (responseInt != 1) throw new Exception(String.Format("Set operation complete error (aim: {0}, value: {1})", 1, responseInt));
            }
        }

        protected override void OnMeasure(out double voltage, out double current, bool cyclic, int channel)
        {
            Measure(cyclic, channel, out voltage, out current);
        }

        /// <summary>
        /// Reads measured voltage, then current, on the selected channel. Cyclic polls log at
        /// Normal and one-off reads at Medium, while channel selection always logs at Normal.
        /// </summary>
        private void Measure(bool cyclic, int channel, out double voltage, out double current)
        {
            if (isRS232)
            {
                Communication.Clear();
                SetRemote();
            }
            Framework.Options.TraceLevel traceLevel = cyclic ? Framework.Options.TraceLevel.Normal : Framework.Options.TraceLevel.Medium;
            ReceiveOPC();
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "INST:NSEL " + (channel + 1), "Select Supply " + (channel + 1), 0, "");
            ReceiveOPC();
            Communication.PortWrite(traceLevel, "", "MEAS:VOLT?", "Read voltage", 0, "");
            string responseVoltage = Communication.PortRead(traceLevel, "", "Read voltage response", 0, 0, "", true, "");
            // Replies shorter than six characters are rejected before parsing, so "0.5" fails even
            // though it is numeric.
            if (responseVoltage.Length < 6) throw new Exception(String.Format("Invalid response: {0}", responseVoltage));
            Communication.PortWrite(traceLevel, "", "MEAS:CURR?", "Read current", 0, "");
            string responseCurrent = Communication.PortRead(traceLevel, "", "Read current response", 0, 0, "", true, "");
            if (responseCurrent.Length < 6) throw new Exception(String.Format("Invalid response: {0}", responseCurrent));
            try
            {
                // NumberStyles.Any also admits exponent notation: "+1.23450000E+01" parses to
                // 12.345.
                voltage = Double.Parse(responseVoltage, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Read voltage error (response: {0}, exception: {1}", responseVoltage, e.Message));
            }
            try
            {
                current = Double.Parse(responseCurrent, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Read current error (response: {0}, exception: {1}", responseCurrent, e.Message));
            }
        }

        /// <summary>
        ///  Handle open event
        /// </summary>
        public override void OnOpen()
        {
        }

        /// <summary>
        ///  Handle close event
        /// </summary>
        public override void OnClose()
        {
        }

    }
}

/*
 * Drives a bench power supply over a Line with SCPI-style text commands, implementing the
 * PowerSupply hooks for voltage, current, output enable, reset and measurement. Each setter writes
 * a command, waits through ReceiveOPC, then queries the setting back and throws if the readback
 * differs, so a call that returns has confirmed the new state. The isRS232 flag given at
 * construction splits the flow: over RS-232 the link is flushed and put into remote mode before
 * reset and measurement, and completion is only a fixed wait; otherwise *OPC? is polled.
 * ActualVoltageRange is shared by CheckVoltRange and OnReset so the range command is sent only
 * when the range changes.
 */
using System;
using System.Globalization;
using System.Threading;
using LORREVEX.Framework.Forms;
using LORREVEX.Framework.Options;

namespace LORREVEX.Forms
{
    /// <summary>
    /// Power supply representation class for Agilent E3632A.
    /// </summary>
    public class AgilentE3632A : PowerSupply
    {
        /// <summary>
        /// Pause in milliseconds at the start of every ReceiveOPC call; it is 250 when isRS232,
        /// otherwise it keeps the default 0 and ReceiveOPC does not wait.
        /// </summary>
        private readonly int readDelay;
        /// <summary>
        /// Fixed at construction; it selects the completion path in ReceiveOPC and the
        /// flush-and-remote steps in OnReset, OnMeasure, OnOpen and SetRemote.
        /// </summary>
        private readonly bool isRS232;
        /// <summary>
        /// Starts at 2, which matches neither range code, so the first voltage setting always sends
        /// a range command; a reset sets it back to 2. After that, 1 means HIGH and 0 means LOW,
        /// and the command is resent only when the range changes.
        /// </summary>
        private int ActualVoltageRange = 2;
        /// <summary>
        /// Every operation that finishes without throwing assigns false here; the code in this
        /// class never assigns true.
        /// </summary>
        public bool RemoteFlag = false;

        /// <summary>
        /// Records the transport mode and the limits the base class uses, 30 V and 7 A; only RS-232
        /// links get the 250 ms read delay.
        /// </summary>
        public AgilentE3632A(Line communication, bool isRS232) :
            base(communication)
        {
            this.isRS232 = isRS232;
            VoltageMaximum = 30;
            CurrentMaximum = 7;

            if (isRS232)
            {
                readDelay = 250;
            }
        }

        /// <summary>
        /// Sets the value of the power supply's voltage according to the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="powerOn">if set to <c>true</c> [power on].</param>
        protected override void OnSetPower(double value, int channel, bool powerOn)
        {
            // Two integer digits and three decimals in invariant culture, so the decimal point is
            // always '.': 5 becomes "05.000" and 12.3456 rounds to "12.346".
            string s = value.ToString("00.000", CultureInfo.InvariantCulture);
            
            // Range selection comes before VOLT so the level is written after the range has been
            // chosen for it; nothing is sent when the cached range already matches.
            CheckVoltRange(value);

            
            Communication.PortWrite(TraceLevel.Normal, string.Empty, "VOLT " + s, "Set voltage");
            

            // Waits for the VOLT command to complete before the readback, so VOLT? reports the new
            // setting.
            ReceiveOPC();

            Communication.PortWrite(TraceLevel.Normal, string.Empty, "VOLT?", "Read voltage");
            string response = Communication.PortRead(TraceLevel.Normal, string.Empty, "Read voltage response");
            double convertedResponse;
            try
            {
                // Parsing comes before the length check, so an unparseable reply throws "Parse
                // Error" and the length test is never reached.
                convertedResponse = double.Parse(response, CultureInfo.InvariantCulture);
            }
            catch
            {
                throw new Exception("Parse Error");
            }
            // Rounds the parsed readback to five decimals before it is compared.
            convertedResponse = Math.Round(convertedResponse, 5);
            // A reply shorter than five characters is rejected even when it parsed as a number.
            if (response.Length < 5)
            {
                throw new Exception(string.Format("Invalid response: {0}", response));
            }
            else if(Math.Abs(double.Parse(s, CultureInfo.InvariantCulture) - convertedResponse) > 0.0001)
            {
                // The target is the formatted string s parsed back, not the raw value, so the
                // three-decimal rounding is accepted: asking for 12.3456 sends 12.346 and passes
                // if the supply reports 12.346 within 0.0001.
                throw new Exception(string.Format("Set voltage error (aim: {0}, value: {1})", value, convertedResponse));
            }

            RemoteFlag = false;
        }

        /// <summary>
        /// Sets the value of the power supply's current according to the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="powerOn">if set to <c>true</c> [power on].</param>
        protected override void OnSetCurrent(double value, int channel, bool powerOn)
        {
            // Four decimals for current: 1.5 becomes "01.5000" and 1.23456 rounds to "01.2346".
            string s = value.ToString("00.0000", CultureInfo.InvariantCulture);

            Communication.PortWrite(TraceLevel.Normal, string.Empty, "CURR " + s, "Set maximum current");

            // Same completion wait as for voltage, so CURR? reads back the new limit.
            ReceiveOPC();

            Communication.PortWrite(TraceLevel.Normal, string.Empty, "CURR?", "Read maximum current");
            string response = Communication.PortRead(TraceLevel.Normal, string.Empty, "Read maximum current response");
            double convertedResponse;
            try
            {
                convertedResponse = double.Parse(response, CultureInfo.InvariantCulture);
            }
            catch
            {
                throw new Exception("Parse Error");
            }
            convertedResponse = Math.Round(convertedResponse, 5);
            if (response.Length < 5)
            {
                throw new Exception(string.Format("Invalid response: {0}", response));
            }
            else if ((value - convertedResponse > 0.0001) || (value - convertedResponse < -0.0001))
            {
                // The check above compares with the unrounded value: 1.23456 sent as "01.2346" and
                // read back as 1.2346 differs by 0.00004 and passes. The message shows the sent
                // string and the raw reply.
                throw new Exception(string.Format("Set maximum current error (aim: {0}, value: {1})", s, response));
            }

            RemoteFlag = false;
        }

        /// <summary>
        /// Sets the power supply's energy.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="channel">The channel.</param>
        protected override void OnEnable(bool value, int channel)
        {
            // Expected final output state: 1 for on, 0 for off.
            int desired = 0;

            // The output state is read first so that OUTP ON or OUTP OFF is written only when the
            // current state differs from the requested one.
            Communication.PortWrite(TraceLevel.Normal, string.Empty, "OUTP?", "Read power status");

            string responseRaw = Communication.PortRead(TraceLevel.Normal, string.Empty, "Read power status response");
            // Trailing carriage returns are stripped before conversion; Convert.ToInt16 throws if
            // what remains is not an integer.
            string response = responseRaw.TrimEnd(new[] { '\r' });
            int responseInt = Convert.ToInt16(response);
            if (value)
            {
                // When the output is already on, responseInt stays 1 and the final check passes
                // without any write.
                if (responseInt != 1)
                {
                    Communication.PortWrite(TraceLevel.Normal, string.Empty, "OUTP ON", "Power on");

                    ReceiveOPC();

                    Communication.PortWrite(TraceLevel.Normal, string.Empty, "OUTP?", "Read power status");

                    double.Parse(response, CultureInfo.InvariantCulture);

                    // The state is read again after the change, so the final comparison judges
                    // what the instrument reports rather than the command sent.
                    string responseRaw2 = Communication.PortRead(TraceLevel.Normal, string.Empty, "Read power status response");
                    response = responseRaw2.TrimEnd(new[] { '\r' });
                    responseInt = int.Parse(response, CultureInfo.InvariantCulture);
                }

                desired = 1;
            }
            else
            {
                if (responseInt != 0)
                {
                    Communication.PortWrite(TraceLevel.Normal, string.Empty, "OUTP OFF", "Power off");

                    ReceiveOPC();

                    Communication.PortWrite(TraceLevel.Normal, string.Empty, "OUTP?", "Read power status");

                    double.Parse(response, CultureInfo.InvariantCulture);

                    string responseRaw2 = Communication.PortRead(TraceLevel.Normal, string.Empty, "Read power status response");
                    response = responseRaw2.TrimEnd(new[] { '\r' });
                    responseInt = int.Parse(response, CultureInfo.InvariantCulture);
                }

                desired = 0;
            }
            // Both branches meet here: a state that did not follow the command, for example
            // desired 1 with reply 0, throws with both numbers.
            if (responseInt != desired)
            {
                throw new Exception(string.Format("Set on/off error (aim: {0}, value: {1})", desired, responseInt));
            }

            RemoteFlag = false;
        }

        /// <summary>
        /// Sets the power supply's sense.
        /// </summary>
        /// <param name="sense">The value.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="powerOn">if set to <c>true</c> [power on].</param>
        protected override void OnSetSense(bool sense, int channel, bool powerOn)
        {
            // Nothing necessary.
            // It's impossible, because we are in constant operation mode (CV) and in the range I.
        }

        /// <summary>
        /// Sets the power supply's fan (always on).
        /// </summary>
        /// <param name="fan">The value.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="powerOn">if set to <c>true</c> [power on].</param>
        protected override void OnSetFan(bool fan, int channel, bool powerOn)
        {
            // Nothing necessary.
            // The fan is always on.
        }

        /// <summary>
        /// Resets the power supply.
        /// </summary>
        /// <param name="channel">The channel.</param>
        protected override void OnReset(int channel)
        {
            // Over RS-232 the link is flushed and put into remote mode before *RST is written.
            if (isRS232)
            {
                Communication.Clear();
                SetRemote();
            }

            Communication.PortWrite(TraceLevel.Normal, string.Empty, "*RST", "Reset");
            // Resets the cached range to 2, which matches neither range code, so the next
            // OnSetPower always sends VOLT:RANG.
            ActualVoltageRange = 2;
            
            // A fixed one-second pause before the completion check; over RS-232 the 250 ms from
            // ReceiveOPC is added on top.
            Thread.Sleep(1000);

            ReceiveOPC();

            // *CLS follows only after the reset has been confirmed complete, and gets its own
            // completion wait.
            Communication.PortWrite(TraceLevel.Normal, string.Empty, "*CLS", "Clear System");

            ReceiveOPC();

            Communication.PortWrite(TraceLevel.Normal, string.Empty, "OUTP?", "Read power status");
            string response = Communication.PortRead(TraceLevel.Normal, string.Empty, "Read power status response");
            // Reset must leave the output off: any number other than 0 throws, and Convert.ToInt32
            // throws on a non-numeric reply.
            int responseInt = Convert.ToInt32(response);
            if (responseInt != 0)
            {
                throw new Exception(string.Format("Reset error (response: {0})", response));
            }

            RemoteFlag = false;
        }

        /// <summary>
        /// Chooses HIGH for 15 V and above and LOW below, so 15 selects HIGH and 14.999 selects
        /// LOW. A command is written only when the cached code changes, and only a switch to LOW is
        /// followed by a 600 ms pause.
        /// </summary>
        private void CheckVoltRange(double inValue)
        {
            if (inValue >= 15)
            {
                if (ActualVoltageRange != 1)
                {
                    ActualVoltageRange = 1;
                    SetVoltageRange("HIGH");
                }
            }
            else
            {
                if (ActualVoltageRange != 0)
                {
                    ActualVoltageRange = 0;
                    SetVoltageRange("LOW");
                    Thread.Sleep(600);
                }
            }
        }

        /// <summary>
        /// Flushes the link, sends SYST:REM and waits 100 ms; it does nothing unless isRS232, so
        /// callers may call it without checking.
        /// </summary>
        private void SetRemote()
        {
            if (isRS232)
            {
                Communication.Clear();
                Communication.PortWrite(TraceLevel.Normal, string.Empty, "SYST:REM", "Set System Remote");
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Writes the range keyword exactly as given, with no readback or completion check.
        /// </summary>
        private void SetVoltageRange(string voltageRange)
        {
            Communication.PortWrite(TraceLevel.Normal, string.Empty, "VOLT:RANG " + voltageRange, "Set Voltage Range " + voltageRange);
        }

        /// <summary>
        /// Over RS-232 this is only the readDelay pause. Otherwise it sends *OPC? and requires the
        /// reply to parse as 1, throwing with the reply and parser message on a non-number and with
        /// aim and value on any other number. NumberStyles.Any lets surrounding whitespace such as
        /// a trailing newline through.
        /// </summary>
        private void ReceiveOPC()
        {
            Thread.Sleep(readDelay);

            if (!isRS232)
            {
                Communication.PortWrite(TraceLevel.Normal, string.Empty, "*OPC?", "Get OPC State");
                string response = Communication.PortRead(TraceLevel.Normal, string.Empty, "Read operation complete response");
                int responseInt;
                try
                {
                    responseInt = int.Parse(response, NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("Set operation complete error (response: {0}, Exception: {1})", response, ex.Message));
                }

                if (responseInt != 1)
                {
                    throw new Exception(string.Format("Set operation complete error (aim: {0}, value: {1})", 1, responseInt));
                }
            }
        }

        /// <summary>
        /// Measures the voltage and current of the powers supply.
        /// </summary>
        /// <param name="voltage">The voltage.</param>
        /// <param name="current">The current.</param>
        /// <param name="cyclic">if set to <c>true</c> [cyclic].</param>
        /// <param name="channel">The channel.</param>
        protected override void OnMeasure(out double voltage, out double current, bool cyclic, int channel)
        {
            // Over RS-232 the link is flushed and put into remote mode before measuring, as in
            // OnReset.
            if (isRS232)
            {
                Communication.Clear();
                SetRemote();
            }

            // The channel argument is not passed on; the same single output is measured whatever
            // channel is given.
            Measure(cyclic, out voltage, out current);

            RemoteFlag = false;


        }


        /// <summary>
        /// Sends MEAS:VOLT? and then MEAS:CURR?, reading both replies before parsing either, so a
        /// bad voltage reply is reported only after the current query has run. Replies shorter than
        /// six characters are rejected. Cyclic calls log at NormalFlood instead of Normal.
        /// </summary>
        private void Measure(bool cyclic, out double voltage, out double current)
        {
            TraceLevel traceLevel = cyclic ? TraceLevel.NormalFlood : TraceLevel.Normal;

            Communication.PortWrite(traceLevel, string.Empty, "MEAS:VOLT?", "Read voltage");
            string responseVoltageRaw = Communication.PortRead(traceLevel, string.Empty, "Read voltage response");
            if (responseVoltageRaw.Length < 6)
            {
                throw new Exception(string.Format("Invalid response: {0}", responseVoltageRaw));
            }

            Communication.PortWrite(traceLevel, string.Empty, "MEAS:CURR?", "Read current");
            string responseCurrentRaw = Communication.PortRead(traceLevel, string.Empty, "Read current response");
            if (responseCurrentRaw.Length < 6)
            {
                throw new Exception(string.Format("Invalid response: {0}", responseCurrentRaw));
            }

            try
            {
                // NumberStyles.Any accepts a sign, exponent notation and surrounding whitespace,
                // so a reply written as +1.2345E+01 parses to 12.345.
                voltage = double.Parse(responseVoltageRaw, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Read voltage error (response: {0}, exception: {1}", responseVoltageRaw, ex.Message));
            }
            try
            {
                current = double.Parse(responseCurrentRaw, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Read current error (response: {0}, exception: {1}", responseCurrentRaw, ex.Message));
            }
        }

        /// <summary>
        /// Puts an RS-232 link into remote mode as soon as it opens; other links get no commands
        /// here.
        /// </summary>
        public override void OnOpen()
        {
            if (isRS232)
            {
                SetRemote();
            }
        }

        /// <summary>
        /// No commands are sent on close, so the output is left in whatever state it was last set
        /// to.
        /// </summary>
        public override void OnClose()
        {
        }

    }
}

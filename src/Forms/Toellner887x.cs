/*
 * Drives a power supply through text commands on the base class's Communication line, filling in
 * the base class's On* hooks. Each setter sends its command joined with *OPC?, so the supply sends
 * one completion reply; ReceiveOPC reads and checks that reply, and then a readback query confirms
 * the value. Any mismatch throws. Measurement asks for voltage and then current in two separate
 * request and reply pairs. Every query is followed by exactly one read, so the order of writes and
 * reads inside each method keeps each reply paired with its request.
 */
using System;
using System.Threading;
using System.Globalization;
using LORREVEX.Framework.Options;
using LORREVEX.Framework.Forms;

namespace LORREVEX.Forms
{
    public class Toellner887x : PowerSupply
    {
        /// <summary>
        /// Milliseconds slept before each read; at 0, Thread.Sleep only gives up the rest of the
        /// thread's time slice.
        /// </summary>
        const int ReadDelay = 0;

        public Toellner887x(Line communication)
            : base(communication)
        {
            // Both limits are fixed at 100 here, and OnOpen leaves them unchanged.
            VoltageMaximum = 100;
            CurrentMaximum = 100;
        }

        protected override void OnSetPower(double value, int channel, bool powerOn)
        {
            string command;
            string response;
            String voltageText;

            // Fixed-width text, e.g. 12.5 gives "012.50"; this same string is compared with the
            // readback, so the reply must have exactly this form.
            voltageText = value.ToString("000.00", CultureInfo.InvariantCulture);
            command = ":VOLT " + voltageText + ";" + "*OPC?";
            // The appended *OPC? makes the supply send a reply that ReceiveOPC must take before
            // the :VOLT? query; otherwise the readback read would get the completion answer
            // instead.
            Communication.PortWrite(TraceLevel.Normal, String.Empty, command, "Set voltage");
            ReceiveOPC();

            Communication.PortWrite(TraceLevel.Normal, String.Empty, ":VOLT?", "Read voltage");
            Thread.Sleep(ReadDelay);
            response = Communication.PortRead(TraceLevel.Normal, String.Empty, "Read voltage response", 0, 0, String.Empty, true, String.Empty);
            // Compares strings, not numbers, so a reply of "12.50" for the aim "012.50" throws.
            if (response != voltageText)
                throw new Exception(String.Format("Set voltage error (aim: {0}, value: {1})", voltageText, response));
        }

        protected override void OnSetCurrent(double value, int channel, bool powerOn)
        {
            string command;
            string response;
            String currentText;

            // Same format and exact-match check as the voltage setter, e.g. 2 gives "002.00".
            currentText = value.ToString("000.00", CultureInfo.InvariantCulture);
            command = ":CURR " + currentText + ";" + "*OPC?";
            Communication.PortWrite(TraceLevel.Normal, String.Empty, command, "Set maximum current");
            ReceiveOPC();

            Communication.PortWrite(TraceLevel.Normal, String.Empty, ":CURR?", "Read maximum current");
            Thread.Sleep(ReadDelay);
            response = Communication.PortRead(TraceLevel.Normal, String.Empty, "Read maximum current response", 0, 0, String.Empty, true, String.Empty);
            if (response != currentText)
                throw new Exception(String.Format("Set maximum current error (aim: {0}, value: {1})", currentText, response));
        }

        protected override void OnEnable(bool value, int channel)
        {
            if (value)
            {
                Communication.PortWrite(TraceLevel.Normal, String.Empty, ":OUTP 1" + ";" + "*OPC?", "Power on");
                ReceiveOPC();
                Communication.PortWrite(TraceLevel.Normal, String.Empty, ":OUTP?", "Read power status");
            }
            else
            {
                Communication.PortWrite(TraceLevel.Normal, String.Empty, ":OUTP 0" + ";" + "*OPC?", "Power off");
                ReceiveOPC();
                Communication.PortWrite(TraceLevel.Normal, String.Empty, ":OUTP?", "Read power status");
            }
            // Both branches leave one :OUTP? query pending, and its reply is read once here for
            // either state.
            Thread.Sleep(ReadDelay);
            string response = Communication.PortRead(TraceLevel.Normal, String.Empty, "Read power status response", 0, 0, String.Empty, true, String.Empty);
            int onOff;
            try
            {
                // NumberStyles.Any allows surrounding whitespace and a sign, so " 1" parses to 1.
                // A non-numeric reply is rethrown with the raw text in the message.
                onOff = int.Parse(response, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Set on/off error (response: {0}, Exception: {1})", response, ex.Message));
            }
            // The parsed state must be 1 to confirm on and 0 to confirm off.
            if (onOff != ((value) ? 1 : 0))
                throw new Exception(String.Format("Set on/off error (aim: {0}, value: {1})", ((value) ? 1 : 0), onOff));
        }

        protected override void OnSetSense(bool sense, int channel, bool powerOn)
        {
            Communication.PortWrite(TraceLevel.Normal, String.Empty, ":SENS:VOLT:DET " + (sense ? "EXT" : "INT") + ";" + "*OPC?", "Set sense " + (sense ? "on" : "off"));
            String senseString = (sense ? "EXT" : "INT");
            ReceiveOPC();

            Communication.PortWrite(TraceLevel.Normal, String.Empty, ":SENS:VOLT:DET?", "Read sense status");
            Thread.Sleep(ReadDelay);
            string response = Communication.PortRead(TraceLevel.Normal, String.Empty, "Read sense status response", 0, 0, String.Empty, true, String.Empty);
            // Both expected strings, EXT and INT, have three characters, so a shorter reply gets
            // its own error before the exact comparison.
            if (response.Length < 3)
                throw new Exception(String.Format("Set sense error (response: {0}, Exception: {1})", response, "buffer length < 3"));
            if (response != senseString)
                throw new Exception(String.Format("Set sense error (aim: {0}, value: {1})", senseString, response));
        }

        /// <summary>
        /// Left empty, so fan requests return without sending anything.
        /// </summary>
        protected override void OnSetFan(bool fan, int channel, bool powerOn)
        {
            //this power supply has no fan
        }

        protected override void OnReset(int channel)
        {
            // Chaining *OPC? means the method returns only after the supply reports the reset
            // complete.
            Communication.PortWrite(TraceLevel.Normal, String.Empty, "*RST" + ";" + "*OPC?", "Reset");
            ReceiveOPC();
        }

        /// <summary>
        /// Consumes the single reply produced by a command ending in *OPC?. The reply must parse as
        /// the integer 1; a parse failure or any other value throws.
        /// </summary>
        private void ReceiveOPC()
        {
            Thread.Sleep(ReadDelay);
            string response = Communication.PortRead(TraceLevel.Normal, String.Empty, "Read operation complete response", 0, 0, String.Empty, true, String.Empty);
            int opc;
            try
            {
                opc = int.Parse(response, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Set operation complete error (response: {0}, Exception: {1})", response, ex.Message));
            }
            if (opc != 1)
                throw new Exception(String.Format("Set operation complete error (aim: {0}, value: {1})", 1, opc));
        }

        protected override void OnMeasure(out double voltage, out double current, bool cyclic, int channel)
        {
            Measure(cyclic, out voltage, out current);
        }

        private void Measure(bool cyclic, out double voltage, out double current)
        {
            string response;
            String[] values = new String[2] { "0", "0" };

            // Cyclic measurements are logged at the Cyclic trace level instead of Normal.
            TraceLevel traceLevel = cyclic ? TraceLevel.Cyclic : TraceLevel.Normal;

            Communication.PortWrite(traceLevel, String.Empty, ":MEAS:VOLT?", "Read voltage ");
            Thread.Sleep(ReadDelay);
            response = Communication.PortRead(traceLevel, String.Empty, "Read voltage response", 0, 0, String.Empty, true, String.Empty);
            values[0] = response;

            Communication.PortWrite(traceLevel, String.Empty, ":MEAS:CURR?", "Read current ");
            Thread.Sleep(ReadDelay);
            response = Communication.PortRead(traceLevel, String.Empty, "Read current response", 0, 0, String.Empty, true, String.Empty);
            values[1] = response;
            try
            {

                if (values.Length != 2) throw new Exception("Invalid response format (number of values)");

                // Trimmed replies are parsed with the invariant culture, so '.' is the decimal
                // separator whatever the machine locale; "12.34" gives 12.34.
                voltage = double.Parse(values[0].Trim(), NumberStyles.Any, CultureInfo.InvariantCulture);
                current = double.Parse(values[1].Trim(), NumberStyles.Any, CultureInfo.InvariantCulture);

            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Read voltage and current error (response: {0}, exception: {1}", response, ex.Message));
            }
        }

        /// <summary>
        /// No setup or teardown is done when the line opens or closes.
        /// </summary>
        public override void OnOpen()
        {
        }
        public override void OnClose()
        {
        }
    }
}

/*
 * Drives a multi-output power supply through the base class's On* hooks, using the same pattern of
 * command, *OPC? check and readback as the single-output driver, but selecting an output before
 * each setting. Channel numbers arrive zero-based and are sent as channel + 1. OnOpen asks for the
 * identity and sets the voltage and current limits from the model field. Each measurement first
 * puts the supply into remote mode and selects the channel, then asks for voltage and current.
 * Every query must be followed by its read so that replies stay aligned.
 */
using System;
using System.Threading;
using System.Globalization;
using LORREVEX.Framework.Forms;
using LORREVEX.Framework.Options;
using Strings = LORREVEX.Integration.Strings;

namespace LORREVEX.Forms
{
    public class Toellner8952 : PowerSupply
    {
        /// <summary>
        /// Milliseconds slept before reads; at 0 this only yields the thread.
        /// </summary>
        const int ReadDelay = 0;

        public Toellner8952(Line communication)
            : base(communication)
        {
            VoltageMaximum = 60;
            CurrentMaximum = 20;
            // Passed to the base class unchanged; limits here are the defaults until DetectModel
            // narrows them from the identity string.
            SyncPowerOn = true;
        }

        protected override void OnSetPower(double value, int channel, bool powerOn)
        {
            string command;
            string response;
            String voltageText;

            // "00.000" keeps three decimals, e.g. 5.25 gives "05.250", and the :VOLT? reply must
            // match this text exactly.
            voltageText = value.ToString("00.000", CultureInfo.InvariantCulture);
            // Channel 0 sends "INST OUT1". No reply is read for this command, so the setting
            // command follows at once.
            Communication.PortWrite(TraceLevel.Normal, String.Empty, "INST OUT" + (channel + 1), "Select Supply " + (channel + 1));
            command = ":VOLT " + voltageText + ";" + "*OPC?";
            Communication.PortWrite(TraceLevel.Normal, String.Empty, command, "Set voltage");
            ReceiveOPC();

            Communication.PortWrite(TraceLevel.Normal, String.Empty, ":VOLT?", "Read voltage");
            Thread.Sleep(ReadDelay);
            response = Communication.PortRead(TraceLevel.Normal, String.Empty, "Read voltage response", 0, 0, String.Empty, true, String.Empty);
            if (response != voltageText)
                throw new Exception(String.Format("Set voltage error (aim: {0}, value: {1})", voltageText, response));
        }

        protected override void OnSetCurrent(double value, int channel, bool powerOn)
        {
            string command;
            string response;
            String currentText;

            // Same three-decimal format, e.g. 1.5 gives "01.500", compared verbatim with the
            // :CURR? reply.
            currentText = value.ToString("00.000", CultureInfo.InvariantCulture);
            Communication.PortWrite(TraceLevel.Normal, String.Empty, "INST OUT" + (channel + 1), "Select Supply " + (channel + 1));
            command = ":CURR " + currentText + ";" + "*OPC?";
            Communication.PortWrite(TraceLevel.Normal, String.Empty, command, "Set maximum current");
            ReceiveOPC();

            Communication.PortWrite(TraceLevel.Normal, String.Empty, ":CURR?", "Read maximum current");
            Thread.Sleep(ReadDelay);
            response = Communication.PortRead(TraceLevel.Normal, String.Empty, "Read maximum current response", 0, 0, String.Empty, true, String.Empty);
            if (response != currentText)
                throw new Exception(String.Format("Set maximum current error (aim: {0}, value: {1})", currentText, response));
        }

        /// <summary>
        /// Selects the output first, like the other settings, so on/off acts on this channel.
        /// </summary>
        protected override void OnEnable(bool value, int channel)
        {
            Communication.PortWrite(TraceLevel.Normal, String.Empty, "INST OUT" + (channel + 1), "Select Supply " + (channel + 1));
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
            // Both branches leave one :OUTP? query pending, and it is read here whichever state
            // was set.
            Thread.Sleep(ReadDelay);
            string response = Communication.PortRead(TraceLevel.Normal, String.Empty, "Read power status response", 0, 0, String.Empty, true, String.Empty);
            int onOff;
            try
            {
                // Whitespace around the digit is accepted; text that is not a number is rethrown
                // with the reply included.
                onOff = int.Parse(response, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Set on/off error (response: {0}, Exception: {1})", response, ex.Message));
            }
            if (onOff != ((value) ? 1 : 0))
                throw new Exception(String.Format("Set on/off error (aim: {0}, value: {1})", ((value) ? 1 : 0), onOff));
        }

        protected override void OnSetSense(bool sense, int channel, bool powerOn)
        {
            // The output is selected first, so the sense mode and its readback apply to this
            // channel.
            Communication.PortWrite(TraceLevel.Normal, String.Empty, "INST OUT" + (channel + 1), "Select Supply " + (channel + 1));
            Communication.PortWrite(TraceLevel.Normal, String.Empty, ":SENS:VOLT:DET " + (sense ? "EXT" : "INT") + ";" + "*OPC?", "Set sense " + (sense ? "on" : "off"));
            String senseString = (sense ? "EXT" : "INT");
            ReceiveOPC();

            Communication.PortWrite(TraceLevel.Normal, String.Empty, ":SENS:VOLT:DET?", "Read sense status");
            Thread.Sleep(ReadDelay);
            string response = Communication.PortRead(TraceLevel.Normal, String.Empty, "Read sense status response", 0, 0, String.Empty, true, String.Empty);
            // EXT and INT both have three characters, so a shorter reply is reported before the
            // exact comparison.
            if (response.Length < 3)
                throw new Exception(String.Format("Set sense error (response: {0}, Exception: {1})", response, "buffer length < 3"));
            if (response != senseString)
                throw new Exception(String.Format("Set sense error (aim: {0}, value: {1})", senseString, response));
        }

        protected override void OnSetFan(bool fan, int channel, bool powerOn)
        {
            //this power supply has no fan
        }

        /// <summary>
        /// Sends *IDN? and takes the second comma-separated field as the model name. Empty fields
        /// are dropped before indexing, and a reply with fewer than two fields makes the index
        /// throw.
        /// </summary>
        public void DetectModel()
        {
            Communication.PortWrite(TraceLevel.Normal, String.Empty, "*IDN?", "Get Type");
            Thread.Sleep(ReadDelay);
            string response = Communication.PortRead(TraceLevel.Normal, String.Empty, "Read operation complete response", 0, 0, String.Empty, true, String.Empty);
            String[] divideParameter = { "," };

            String[] identityFields = response.Split(divideParameter, StringSplitOptions.RemoveEmptyEntries);
            String typeNo;
            typeNo = identityFields[1];
            // A known model sets both limits, e.g. TOE8952-40 gives 40 and 10. Any other name
            // leaves the current limits as they are, such as the constructor's 60 and 20.
            switch (typeNo)
            {
                case "TOE8952-20":
                    VoltageMaximum = 20;
                    CurrentMaximum = 20;
                    break;
                case "TOE8952-40":
                    VoltageMaximum = 40;
                    CurrentMaximum = 10;
                    break;
                case "TOE8952-60":
                    VoltageMaximum = 60;
                    CurrentMaximum = 7;
                    break;
                case "TOE8952-80":
                    VoltageMaximum = 80;
                    CurrentMaximum = 5;
                    break;
                case "TOE8952-130":
                    VoltageMaximum = 130;
                    CurrentMaximum = 3;
                    break;
                default:
                    break;
            }

            // A trailing sleep after the read; with ReadDelay at 0 it only yields the thread.
            Thread.Sleep(ReadDelay);
        }

        protected override void OnReset(int channel)
        {
            // *CLS gives no reply. Only the chained *RST;*OPC? produces one, which ReceiveOPC
            // reads.
            Communication.PortWrite(TraceLevel.Normal, String.Empty, "*CLS", "Clear System");
            Communication.PortWrite(TraceLevel.Normal, String.Empty, "*RST" + ";" + "*OPC?", "Reset");
            ReceiveOPC();
        }

        /// <summary>
        /// Reads the completion reply and requires it to parse as 1; any other value or unparsable
        /// text throws.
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

        /// <summary>
        /// Calls Communication.Clear and then sends SYST:REM; no reply is read for it.
        /// </summary>
        private void SetRemote()
        {
            Communication.Clear();
            Communication.PortWrite(TraceLevel.Normal, String.Empty, "SYST:REM", "Set System Remote");
        }

        protected override void OnMeasure(out double voltage, out double current, bool cyclic, int channel)
        {
            // Unlike the single-output driver, the channel is passed on so the right output is
            // measured.
            Measure(cyclic, channel, out voltage, out current);
        }

        private void Measure(bool cyclic, int channel, out double voltage, out double current)
        {
            string response;
            String[] values = new String[2] { "0", "0" };

            TraceLevel traceLevel = cyclic ? TraceLevel.Cyclic : TraceLevel.Normal;


            // Runs at the start of every measurement, cyclic or not, before :INST:NSEL selects the
            // output, e.g. channel 1 selects output 2.
            SetRemote();
            Communication.PortWrite(traceLevel, String.Empty, ":INST:NSEL " + (channel + 1), "Read voltage ");
            Thread.Sleep(ReadDelay);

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

                // Replies are trimmed and parsed with the invariant culture, so "5.250" gives 5.25
                // on any locale.
                voltage = double.Parse(values[0].Trim(), NumberStyles.Any, CultureInfo.InvariantCulture);
                current = double.Parse(values[1].Trim(), NumberStyles.Any, CultureInfo.InvariantCulture);

            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Read voltage and current error (response: {0}, exception: {1}", response, ex.Message));
            }
        }

        public override void OnOpen()
        {
            // Limits are read from the device each time the line opens, replacing the constructor
            // defaults when the model is known.
            DetectModel();
        }
        public override void OnClose()
        {
        }
    }
}

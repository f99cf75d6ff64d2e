/*
 * Drives a supply over a Line with plain ASCII commands fixed to output 1 (VSET1, ISET1, VOUT1,
 * IOUT1, OUT1/OUT0), implementing the PowerSupply hooks. Each active hook except reset clears the
 * line, writes a command, waits ReadDelay, then queries and reads a reply of a stated length. The
 * setters throw unless the readback matches. The channel argument is ignored throughout, and the
 * sense, fan, open and close hooks do nothing.
 */
using System;

namespace LORREVEX.Forms
{
    /// <summary> 
    /// VellemanPS3005D
    /// </summary>
    public class VellemanPS3005D : PowerSupply 
    {
        /// <summary>
        /// Fixed pause in milliseconds inserted after writes, before the next command or read; no
        /// completion query is used.
        /// </summary>
        private const int ReadDelay = 100;

        /// <summary> 
        /// Constructor class
        /// </summary>
        /// <param name="communication">Communication line instance</param>
        public VellemanPS3005D(LORREVEX.Framework.Forms.Line communication) : 
            base(communication)
        {
            // Limits stored on the PowerSupply base: 30 V and 5 A.
            VoltageMaximum = 30.0;
            CurrentMaximum = 5.0;

        }

        /// <summary> 
        /// Override the OnSetPower method
        /// </summary>
        /// <param name="value">New voltage value</param>
        /// <param name="powerOn">Set on/off status</param>
        /// <param name="channel">Power supply channel</param>
        protected override void OnSetPower(double value, int channel, bool powerOn)
        {
            Communication.Clear();
            // Two decimals, zero-padded: 5 becomes "05.00" and 12.3 becomes "12.30". The readback
            // is compared with this text reparsed, so digits of value beyond two decimals never
            // count.
            string newvoltage = value.ToString("00.00", System.Globalization.CultureInfo.InvariantCulture);
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "VSET1:" + newvoltage, "Set voltage", 0, "");
            System.Threading.Thread.Sleep(ReadDelay);
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "VSET1?", "Read voltage", 0, "");
            System.Threading.Thread.Sleep(ReadDelay);
            // Asks the line for 5 characters, the width of the "00.00" format.
            string returnValue = Communication.PortRead(Framework.Options.TraceLevel.Normal, "", "Read voltage response", 0, 5, "", true, "");
            double convertedResponse;
            try
            {
                convertedResponse = Double.Parse(returnValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                throw new Exception("Parse Error");
            }
            // Rounding to five places removes binary parsing noise before the 0.0001 tolerance
            // test.
            convertedResponse = Math.Round(convertedResponse, 5);
            if (returnValue.Length < 5) throw new Exception(String.Format("Invalid response: {0}", returnValue));
            // Example: value 12.3 sends "12.30". A readback of 12.30 passes; 12.31 fails, and the
            // message shows the unformatted value as the aim.
            if (Math.Abs(Double.Parse(newvoltage, System.Globalization.CultureInfo.InvariantCulture) - convertedResponse) > 0.0001) throw new Exception(String.Format("Set voltage error (aim: {0}, value: {1})", value, convertedResponse));
        }

        protected override void OnSetCurrent(double value, int channel, bool powerOn)
        {
            Communication.Clear();
            // Three decimals: 1.5 becomes "1.500". The read below asks for 6 characters, and the
            // length check rejects anything shorter than 6.
            string newcurrent = value.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture);
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "ISET1:" + newcurrent, "Set maximum current", 0, "");
            System.Threading.Thread.Sleep(ReadDelay);
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "ISET1?", "Read maximum current", 0, "");
            System.Threading.Thread.Sleep(ReadDelay);
            string returnValue = Communication.PortRead(Framework.Options.TraceLevel.Normal, "", "Read maximum current response", 0, 6, "", true, "");
            double convertedResponse;
            try
            {
                convertedResponse = Double.Parse(returnValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                throw new Exception("Parse Error");
            }
            convertedResponse = Math.Round(convertedResponse, 6);
            if (returnValue.Length < 6) throw new Exception(String.Format("Invalid response: {0}", returnValue));
            // Compares with the reparsed three-decimal text, so for value 1.5004 the target is
            // 1.500.
            if (Math.Abs(Double.Parse(newcurrent, System.Globalization.CultureInfo.InvariantCulture) - convertedResponse) > 0.0001) throw new Exception(String.Format("Set maximum current error (aim: {0}, value: {1})", newcurrent, returnValue));
        }

        /// <summary>
        /// Sends OUT1 or OUT0, then STATUS? with a one-character read. NumTools.StringToByteArray
        /// turns the reply into bytes, and bit 0x40 of the first byte must equal the requested
        /// state.
        /// </summary>
        protected override void OnEnable(bool value, int channel)
        {
            Communication.Clear();
            if (value)
            {
                Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "OUT1", "Power on", 0, "");
            }
            else
            {
                Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "OUT0", "Power off", 0, "");
            }
            System.Threading.Thread.Sleep(ReadDelay);
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "STATUS?", "Read status", 0, "");
            System.Threading.Thread.Sleep(ReadDelay);
            string returnValue = Communication.PortRead(Framework.Options.TraceLevel.Normal, "", "Read power status response", 0, 1, "", true, "");
            // An empty reply is rejected here, before status[0] is read.
            if (returnValue.Length < 1) throw new Exception(String.Format("Invalid response: {0}", returnValue));
            byte[] status = LORREVEX.Framework.Tools.NumTools.StringToByteArray(returnValue);
            bool outputOn = (status[0] & 0x40) == 0x40;
            if (outputOn != value) throw new Exception(String.Format("Set on/off error (aim: {0}, value: {1})", value, outputOn));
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
        /// Switches the output off and zeroes the voltage and current setpoints with pauses
        /// between. It reads nothing back, does not clear the line first, and ignores channel.
        /// </summary>
        protected override void OnReset(int channel)
        {
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "OUT0", "Power off", 0, "");
            System.Threading.Thread.Sleep(ReadDelay);
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "VSET1:0", "Set Voltage to 0", 0, "");
            System.Threading.Thread.Sleep(ReadDelay);
            Communication.PortWrite(Framework.Options.TraceLevel.Normal, "", "ISET1:0", "Set Current to 0", 0, "");
        }

        protected override void OnMeasure(out double voltage, out double current, bool cyclic, int channel)
        {
            Measure(cyclic, out voltage, out current);
        }

        /// <summary>
        /// Reads output voltage, then current, each after ReadDelay and each as a 5-character
        /// reply. Cyclic calls log at Normal, others at Medium.
        /// </summary>
        private void Measure(bool cyclic, out double voltage, out double current)
        {
            Communication.Clear();
            Framework.Options.TraceLevel traceLevel = cyclic ? Framework.Options.TraceLevel.Normal : Framework.Options.TraceLevel.Medium;
            Communication.PortWrite(traceLevel, "", "VOUT1?", "Read voltage", 0, "");
            System.Threading.Thread.Sleep(ReadDelay);
            string responseVoltage = Communication.PortRead(traceLevel, "", "Read voltage response", 0, 5, "", true, "");
            // Short replies are rejected before parsing, so a 4-character reply fails even if it
            // is numeric.
            if (responseVoltage.Length < 5) throw new Exception(String.Format("Invalid response: {0}", responseVoltage));
            Communication.PortWrite(traceLevel, "", "IOUT1?", "Read current", 0, "");
            System.Threading.Thread.Sleep(ReadDelay);
            string responseCurrent = Communication.PortRead(traceLevel, "", "Read current response", 0, 5, "", true, "");
            if (responseCurrent.Length < 5) throw new Exception(String.Format("Invalid response: {0}", responseCurrent));
            try
            {
                // NumberStyles.Any accepts a sign, whitespace and exponent forms under invariant
                // culture.
                voltage = Double.Parse(responseVoltage, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch(Exception e)
            {
                throw new Exception(String.Format("Read voltage  error (response: {0}, exception: {1}", responseVoltage, e.Message));
            }
            try
            {
                current = Double.Parse(responseCurrent, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Read  current error (response: {0}, exception: {1}", responseCurrent, e.Message));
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

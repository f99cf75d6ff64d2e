/*
 * Drives a power supply over a Line with its own plain-text command set (USET, ISET, OUT, MODE?,
 * UOUT?, IOUT?), implementing the same PowerSupply hooks. Every operation begins with
 * Communication.Clear, so a leftover reply is not read as the answer to the next query. Setters
 * write a value and immediately query it back, comparing the echoed text character for character
 * with what was sent. There is no completion polling, only fixed pauses after the output command
 * (250 ms) and after reset (500 ms).
 */
using System;
using System.Globalization;
using System.Threading;
using LORREVEX.Framework.Forms;
using LORREVEX.Framework.Options;

namespace LORREVEX.Forms
{
    /// <summary>
    /// Holds no per-instance state; every hook works only through the base class's Communication
    /// line.
    /// </summary>
    public class Gossen_SSP_120_240_320 : PowerSupply
    {
        /// <summary>
        /// Used only in OnEnable, between the output command and the MODE? check.
        /// </summary>
        private const int ReadDelay = 250;

        public Gossen_SSP_120_240_320(Line communication)
            : base(communication)
        {
        }

        protected override void OnSetPower(double value, int channel, bool powerOn)
        {
            // Clear the power supply's comm buffers
            Communication.Clear();
            // Sign plus three integer digits and three decimals: 12.5 becomes "+012.500", fixing
            // the text that the readback must match exactly.
            string s = '+' + value.ToString("000.000", CultureInfo.InvariantCulture);
            Communication.PortWrite(TraceLevel.Normal, string.Empty, "USET " + s, "Set voltage");
            
            Communication.PortWrite(TraceLevel.Normal, string.Empty, "USET?", "Read voltage");
            string response = Communication.PortRead(TraceLevel.Normal, string.Empty, "Read voltage response");
            // The length check keeps the Remove below in range for short replies.
            if ((response.Length < 5))
            {
                throw new Exception(string.Format("Invalid response: {0}", response));
            }
            // Remove the voltage indication of the response.
            response = response.Remove(0, 5);
            // After the first five characters are dropped, the rest must equal s as text, so a
            // reply with different padding or decimals fails even when it is numerically equal.
            if (response != s)
            {
                throw new Exception(string.Format("Set voltage error (aim: {0}, value: {1})", s, response));
            }            
        }

        protected override void OnSetCurrent(double value, int channel, bool powerOn)
        {
            // Clear the power supply's comm buffers
            Communication.Clear();

            // Two integer digits and four decimals with a sign: 1.5 becomes "+01.5000".
            string s = '+' + value.ToString("00.0000", CultureInfo.InvariantCulture);
            Communication.PortWrite(TraceLevel.Normal, string.Empty, "ISET " + s, "Set maximum current");
            
            Communication.PortWrite(TraceLevel.Normal, string.Empty, "ISET?", "Read maximum current");
            string response = Communication.PortRead(TraceLevel.Normal, string.Empty, "Read maximum current response");
            if ((response.Length < 5))
            {
                throw new Exception(string.Format("Invalid response: {0}", response));
            }
            // Remove the current indication of the response.
            response = response.Remove(0, 5);
            // As with voltage, the reply minus its first five characters must match the sent
            // string exactly.
            if (response != s)
            {
                throw new Exception(string.Format("Set maximum current error (aim: {0}, value: {1})", s, response));
            }  
        }

        protected override void OnEnable(bool value, int channel)
        {
            // Clear the power supply's comm buffers
            Communication.Clear();

            string s;
            if (value)
            {
                Communication.PortWrite(TraceLevel.Normal, string.Empty, "OUT ON", "Power on");
                // The expected MODE? reply with its eighth character removed; the ON form has two
                // spaces.
                s = "MODE  C";
            }
            else
            {
                Communication.PortWrite(TraceLevel.Normal, string.Empty, "OUT OFF", "Power off");
                s = "MODE OF";
            }
            // Fixed wait after the output command before its state is queried.
            Thread.Sleep(ReadDelay);
            
            Communication.PortWrite(TraceLevel.Normal, string.Empty, "MODE?", "Read power status");
            string response = Communication.PortRead(TraceLevel.Normal, string.Empty, "Read power status response");
            // At least eight characters are required so Remove(7, 1) is in range.
            if ((response.Length < 8))
            {
                throw new Exception(string.Format("Invalid response: {0}", response));
            }
            // Remove the mode indication of the response.
            response = response.Remove(7, 1);
            // Dropping index 7 turns "MODE OFF" into "MODE OF". For ON, an eight-character reply
            // whose first seven characters are "MODE  C" passes whatever its last character is;
            // longer replies keep their extra characters and fail.
            if (response != s)
            {
                throw new Exception(string.Format("Set on/off error (aim: {0}, value: {1})", s, response));
            }  
        }

        protected override void OnSetSense(bool sense, int channel, bool powerOn)
        {
            // Nothing necessary.
            // It's impossible, because we are in constant operation mode (CV) and in the range I.
        }

        protected override void OnSetFan(bool fan, int channel, bool powerOn)
        {
            // Nothing necessary.
            // The fan is always on.
        }

        protected override void OnReset(int channel)
        {
            // Clear the power supply's comm buffers
            Communication.Clear();

            Communication.PortWrite(TraceLevel.Normal, string.Empty, "*RST", "Reset");
            
            // Fixed half-second wait for the reset before the state is queried.
            Thread.Sleep(500);

            Communication.PortWrite(TraceLevel.Normal, string.Empty, "MODE?", "Read power status");
            string response = Communication.PortRead(TraceLevel.Normal, string.Empty, "Read power status response");
            // Exact comparison with no trimming: the output must report off after the reset.
            if (response != "MODE OFF")
            {
                throw new Exception(string.Format("Reset error (response: {0})", response));
            }
        }

        protected override void OnMeasure(out double voltage, out double current, bool cyclic, int channel)
        {
            // Measurement needs no setup beyond the flush inside Measure; the channel argument is
            // not used.
            Measure(cyclic, out voltage, out current);
        }

        private void Measure(bool cyclic, out double voltage, out double current)
        {
            // Flushes the link first so both queries below read fresh replies.
            Communication.Clear();
            TraceLevel traceLevel = cyclic ? TraceLevel.NormalFlood : TraceLevel.Normal;
            
            Communication.PortWrite(traceLevel, string.Empty, "UOUT?", "Read voltage");
            string responseVoltageRaw = Communication.PortRead(traceLevel, string.Empty, "Read voltage response");
            if (responseVoltageRaw.Length < 6)
            {
                throw new Exception(string.Format("Invalid response: {0}", responseVoltageRaw));
            }
            // The length check above keeps Remove in range; the first six characters are dropped
            // and whitespace trimmed, leaving only the number for parsing.
            string responseVoltage = responseVoltageRaw.Remove(0, 6).Trim();
            
            Communication.PortWrite(traceLevel, string.Empty, "IOUT?", "Read current");
            string responseCurrentRaw = Communication.PortRead(traceLevel, string.Empty, "Read current response");
                        if (responseCurrentRaw.Length < 6)
                        {
                            throw new Exception(string.Format("Invalid response: {0}", responseCurrentRaw));
                        }
            // The same six-character strip and trim is applied to the current reply.
            string responseCurrent = responseCurrentRaw.Remove(0, 6).Trim();

            try
            {
                // NumberStyles.Any accepts a sign and exponent form in the stripped text.
                voltage = double.Parse(responseVoltage, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                // Both parse failures share this message and show the stripped text, not the raw
                // reply.
                throw new Exception(string.Format("Read voltage and current error (response: {0}, exception: {1}", responseVoltage, ex.Message));
            }
            try
            {
                current = double.Parse(responseCurrent, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Read voltage and current error (response: {0}, exception: {1}", responseCurrent, ex.Message));
            }
        }

        /// <summary>
        /// Opening sends no commands.
        /// </summary>
        public override void OnOpen()
        {
        }

        /// <summary>
        /// Closing sends no commands, so the output keeps its last state.
        /// </summary>
        public override void OnClose()
        {
        }
    }
}

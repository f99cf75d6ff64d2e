/*
 * Drives a group of power supply units that share one communication line, where each command goes
 * to the unit last selected with "ADR n". Every exchange follows the same pattern: write a
 * command, wait ReadDelay, read the reply, and throw if it is not "OK" or not the expected
 * readback. On open and reset, every unit is cleared with "CLS" and then queried with "IDN?" for
 * its rated voltage and current. From these ratings, each unit's share of the total current is
 * computed. Auto restart is then enabled on all units, and units from address 1 upward are set to
 * their ratings. Voltage and current setpoints go to unit 0 only, while measurement polls every
 * unit and sums the current.
 */
using System;
using System.Globalization;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using LORREVEX.Framework.Options;
using LORREVEX.Framework.Forms;

namespace LORREVEX.Forms
{
    public class Lambda : PowerSupply
    {
        /// <summary>
        /// Milliseconds waited after each write before its reply is read; OnReset waits a fixed 500
        /// ms after "GRST" instead.
        /// </summary>
        const int ReadDelay = 50;
        /// <summary>
        /// Count of units on the line, addressed 0 to n-1; it sizes the arrays GetCurrentRate fills
        /// and bounds every per-unit loop.
        /// </summary>
        private int numberParallelDevices;
        /// <summary>
        /// Each unit's share of the summed rated current, rounded to three decimals; null until
        /// GetCurrentRate runs, and OnSetCurrent reads index 0, so GetCurrentRate must have run
        /// first.
        /// </summary>
        public double[] currentRate;
        /// <summary>
        /// Rated values are kept as the strings the device reported, because setBaseSettings sends
        /// them back and compares the readback with them.
        /// </summary>
        public string[] maxCurrent;
        /// <summary>
        /// Voltage rating text of each unit: the first "-" segment of its "IDN?" reply with the
        /// first ten characters removed. setBaseSettings sends it unchanged in "PV".
        /// </summary>
        public string[] maxVoltage;

        /// <summary>
        /// Only stores the unit count; no traffic reaches the units until OnOpen.
        /// </summary>
        public Lambda(Line communication, int numberParallelDevices) :
            base(communication)
        {
            this.numberParallelDevices = numberParallelDevices;
        }

        /// <summary>
        /// Addresses unit 0 only, sends the setpoint with "PV", then checks both the "OK"
        /// acknowledgement and the "PV?" readback.
        /// </summary>
        protected override void OnSetPower(double value, int channel, bool powerOn)
        {
            String voltageLimit;
            // Invariant culture keeps "." as the decimal point, and the pattern pads to two
            // integer digits and three decimals: 5.5 becomes "05.500" and 12.25 becomes "12.250".
            voltageLimit = value.ToString("00.000", CultureInfo.InvariantCulture);
 
            this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "ADR 0", "Read voltage at Adress 0", 0, string.Empty);
            Thread.Sleep(ReadDelay);
            string response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read Adress response", 0, 0, string.Empty, true, string.Empty);
            if (response != "OK")
            {
                throw new Exception(String.Format("Read Adress response error (aim: {0}, value: {1})", "OK", response));
            }
 
            this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "PV " + voltageLimit, "Set voltage", 0, string.Empty);
            Thread.Sleep(ReadDelay);
            response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read set voltage response", 0, 0, string.Empty, true, string.Empty);
            if (response != "OK")
            {
                throw new Exception(String.Format("Read Adress response error (aim: {0}, value: {1})", "OK", response));
            }
            this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "PV?", "Read voltage at Adress 0", 0, string.Empty);
            Thread.Sleep(ReadDelay);
            response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read Voltage response", 0, 0, string.Empty, true, string.Empty);
            // Any setpoint below 100 formats to exactly six characters, such as "05.500", so
            // shorter replies are rejected before the comparison.
            if (response.Length < 6)
            {
                throw new Exception(String.Format("Invalid response: {0}", response));
            }
            // Exact text comparison, so the unit must echo the same padding and digits; a reply of
            // "5.5000" fails against "05.500".
            if (response != voltageLimit)
            {
                throw new Exception(String.Format("Set voltage error (aim: {0}, value: {1})", voltageLimit, response));
            }

        }

        /// <summary>
        /// Only unit 0 is addressed, so the requested total is scaled by unit 0's share. For
        /// example, units rated 100 and 50 give currentRate[0] = 0.667, so 30 A becomes 20.01 and
        /// is sent as "PC 20.010".
        /// </summary>
        protected override void OnSetCurrent(double value, int channel, bool powerOn)
        {
            value = value * this.currentRate[0];
            String current;
            current = value.ToString("00.000", CultureInfo.InvariantCulture);
            this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "ADR 0", "Read Current at Adress 0", 0, string.Empty);
            Thread.Sleep(ReadDelay);
            string response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read Adress response", 0, 0, string.Empty, true, string.Empty);
            if (response != "OK")
            {
                throw new Exception(String.Format("Read Adress response error (aim: {0}, value: {1})", "OK", response));
            }

            this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "PC " + current, "Set current", 0, string.Empty);
            Thread.Sleep(ReadDelay);
            response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read Current response", 0, 0, string.Empty, true, string.Empty);
            if (response != "OK")
            {
                throw new Exception(String.Format("Set current error (aim: {0}, value: {1})", current, response));
            }
            this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "PC?", "Read current settings at Adress 0", 0, string.Empty);
            Thread.Sleep(ReadDelay);
            response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read Current response", 0, 0, string.Empty, true, string.Empty);
            // The readback is compared as text with the scaled value in the same format, so it
            // must equal exactly what "PC" sent.
            if (response != value.ToString("00.000", CultureInfo.InvariantCulture))
            {
                throw new Exception(String.Format("Set current error (aim: {0}, value: {1})", current, response));
            }
        }

        /// <summary>
        /// Switching on sends "GOUT 1" and reads no reply. Switching off addresses each unit and
        /// sends "OUT 0", and each must answer "OK". The final delay applies to both branches.
        /// </summary>
        protected override void OnEnable(bool value, int channel)
        {
            if (value)
            {
                this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "GOUT 1", "Power on", 0, string.Empty);
                Thread.Sleep(ReadDelay);
            }
            else
            {
                // Units are switched off in address order; a reply other than "OK" from any unit
                // throws, and the units after it receive nothing.
                for (int i = 0; i < numberParallelDevices; i++)
                {
                    this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "ADR " + i.ToString(), "Power off at Adress " + i.ToString(), 0, string.Empty);
                    Thread.Sleep(ReadDelay);
                    string response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read Adress response", 0, 0, string.Empty, true, string.Empty);
                    if (response != "OK")
                    {
                        throw new Exception(String.Format("Read Adress response error (aim: {0}, value: {1})", "OK", response));
                    }
                    this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "OUT 0", "Power off", 0, string.Empty);
                    Thread.Sleep(ReadDelay);
                    response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read Power Off respons", 0, 0, string.Empty, true, string.Empty);
                    if (response != "OK")
                    {
                        throw new Exception(String.Format("Set Power error (aim: {0}, value: {1})", "OK", response));
                    }
                }
            }
            Thread.Sleep(ReadDelay);
        }

        /// <summary>
        /// Sense and fan requests are accepted but send nothing to the units.
        /// </summary>
        protected override void OnSetSense(bool sense, int channel, bool powerOn)
        {
        }

        protected override void OnSetFan(bool fan, int channel, bool powerOn)
        {
        }
        /// <summary>
        /// After "GRST" and a 500 ms wait, runs the same setup as OnOpen. The order matters: status
        /// is cleared, then ratings are reread, because setBaseSettings sends the ratings
        /// GetCurrentRate stores.
        /// </summary>
        protected override void OnReset(int channel)
        {
            this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "GRST", "Reset", 0, string.Empty);
            Thread.Sleep(500);
            setClsAll();
            GetCurrentRate();
            setBaseSettings();
        }
        /// <summary>
        /// The cyclic flag only changes the trace level of the "DVC?" exchange inside Measure.
        /// </summary>
        protected override void OnMeasure(out Double voltage, out Double current, bool cyclic, int channel)
        {
            Measure(cyclic, out voltage, out current);
        }


        /// <summary>
        /// Replaces all three arrays, then asks each unit for "IDN?" and splits the reply on "-",
        /// dropping empty parts. Segment 1 is taken as the rated current and added to the total. A
        /// reply with fewer than two segments, or a first segment under ten characters, throws
        /// here.
        /// </summary>
        public void GetCurrentRate()
        {
            this.currentRate = new double[numberParallelDevices];
            this.maxCurrent = new string[numberParallelDevices];
            this.maxVoltage = new string[numberParallelDevices];
            double totalMaxcurrent = 0.0;

            for (int i = 0; i < numberParallelDevices; i++)
            {
                this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "ADR " + i.ToString(), "Read voltage at Adress " + i.ToString(), 0, string.Empty);
                Thread.Sleep(ReadDelay);
                string response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read Adress response", 0, 0, string.Empty, true, string.Empty);
                if (response != "OK")
                {
                    throw new Exception(String.Format("Set voltage error (aim: {0}, value: {1})", "OK", response));
                }
                this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "IDN?", "Get Type", 0, string.Empty);
                Thread.Sleep(ReadDelay);
                response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read Get Type response", 0, 0, string.Empty, true, string.Empty);
                string[] splitTokenCurrent = { "-" };
                string[] values = response.Split(splitTokenCurrent, StringSplitOptions.RemoveEmptyEntries);
                totalMaxcurrent = totalMaxcurrent + Convert.ToDouble(values[1], CultureInfo.InvariantCulture);
                this.maxCurrent[i] = values[1];
                this.maxVoltage[i] = values[0].Remove(0, 10);
            }

            // Shares are computed in a second pass because the total is only known after every
            // unit has answered. Ratings 100 and 50 give 0.667 and 0.333, so after rounding the
            // shares need not sum to exactly 1.
            for (int i = 0; i < numberParallelDevices; i++)
            {
                this.currentRate[i] = Math.Round(Convert.ToDouble(this.maxCurrent[i], CultureInfo.InvariantCulture) / totalMaxcurrent, 3);
            }
        }

        /// <summary>
        /// Each unit is addressed and asked "DVC?". The reply must split on commas into exactly six
        /// fields: field 0 is read as voltage and field 2 as current. Currents are summed, and the
        /// voltage returned is the last unit's. For example, 10.0 A at 24.0 V and 5.0 A at 23.9 V
        /// give 15.0 A and 23.9 V; with no units, both outputs are 0.
        /// </summary>
        private void Measure(bool cyclic, out Double voltage, out Double current)
        {
            double totalCurrent = 0;
            double outVoltage = 0;
            // Cyclic polling is traced at Verbose, but the "ADR" exchange before it always stays
            // at Normal.
            TraceLevel traceLevel = cyclic ? TraceLevel.Verbose : TraceLevel.Normal;

            for (int i = 0; i < numberParallelDevices; i++)
            {
                this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "ADR " + i.ToString(), "Read voltage at Adress " + i.ToString(), 0, string.Empty);
                Thread.Sleep(ReadDelay);
                string response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read Adress response", 0, 0, string.Empty, true, string.Empty);
                if (response != "OK")
                {
                    throw new Exception(String.Format("Set voltage error (aim: {0}, value: {1})", "OK", response));
                }

                this.Communication.PortWrite(traceLevel, string.Empty, "DVC?", "Read voltage and current", 0, string.Empty);
                Thread.Sleep(ReadDelay);
                response = this.Communication.PortRead(traceLevel, string.Empty, "Read voltage and current response", 0, 0, string.Empty, true, string.Empty);
                string[] values = response.Split(new char[] { ',' });
                // A wrong field count or a parse failure is rethrown with the raw reply and the
                // original message text only.
                try
                { 
                    if (values.Length != 6)
                    {
                        throw new Exception("Invalid response format (number of values)");
                    }
                    voltage = Double.Parse(values[0].Trim(), NumberStyles.Any, CultureInfo.InvariantCulture);
                    current = Double.Parse(values[2].Trim(), NumberStyles.Any, CultureInfo.InvariantCulture);
                    totalCurrent = totalCurrent + current;
                    outVoltage = voltage;
                }
                catch(Exception exception)
                {
                    throw new Exception(String.Format("Read voltage and current error (response: {0}, exception: {1}", response, exception.Message));
                }
            }
            voltage = outVoltage;
            current = totalCurrent;
        }

        /// <summary>
        /// Sends "CLS" to each unit in address order and requires "OK" from each; OnOpen and
        /// OnReset run it before the ratings are read.
        /// </summary>
        private void setClsAll()
        {
            for (int i = 0; i < numberParallelDevices; i++)
            {
                this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "ADR " + i.ToString(), "Read voltage at Adress " + i.ToString(), 0, string.Empty);
                Thread.Sleep(ReadDelay);
                string response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read Adress response", 0, 0, string.Empty, true, string.Empty);
                if (response != "OK")
                {
                    throw new Exception(String.Format("Set voltage error (aim: {0}, value: {1})", "OK", response));
                }

                this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "CLS", "clear system" , 0, string.Empty);
                Thread.Sleep(ReadDelay);
                response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read clear system response", 0, 0, string.Empty, true, string.Empty);
                if (response != "OK")
                {
                    throw new Exception(String.Format("clear system error (aim: {0}, value: {1})", "OK", response));
                }
            }
        }

        /// <summary>
        /// The first pass enables auto restart with "AST 1" on every unit. The second pass starts
        /// at address 1, so unit 0 keeps the setpoints from OnSetPower and OnSetCurrent, while
        /// every other unit gets its own rated voltage and current. This reads maxVoltage and
        /// maxCurrent, so GetCurrentRate must have run first.
        /// </summary>
        private void setBaseSettings()
        {
            int i;
            string response;
            for (i = 0; i < numberParallelDevices; i++)
            {
                this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "ADR " + i.ToString(), "Read voltage at Adress " + i.ToString(), 0, string.Empty);
                Thread.Sleep(ReadDelay);
                response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read Adress response", 0, 0, string.Empty, true, string.Empty);
                if (response != "OK")
                {
                    throw new Exception(String.Format("Set voltage error (aim: {0}, value: {1})", "OK", response));
                }

                this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "AST 1", "Set auto restart", 0, string.Empty);
                Thread.Sleep(ReadDelay);
                response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read auto restart response", 0, 0, string.Empty, true, string.Empty);
                if (response != "OK")
                {
                    throw new Exception(String.Format("Set auto restart error (aim: {0}, value: {1})", "OK", response));
                }
            }
            //set all to maxCurrent and Voltage
            for(i = 1; i < numberParallelDevices; i++)
            {
                this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "ADR " + i.ToString(), "Read voltage at Adress " + i.ToString(), 0, string.Empty);
                Thread.Sleep(ReadDelay);
                response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read Adress response", 0, 0, string.Empty, true, string.Empty);
                if (response != "OK")
                {
                    throw new Exception(String.Format("Read Adress response error (aim: {0}, value: {1})", "OK", response));
                }

                // The rating text from "IDN?" is sent as it was read, without the fixed format
                // OnSetPower uses.
                this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "PV " + this.maxVoltage[i], "Set voltage", 0, string.Empty);
                Thread.Sleep(ReadDelay);
                response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read set voltage response", 0, 0, string.Empty, true, string.Empty);
                if (response != "OK")
                {
                    throw new Exception(String.Format("Read Adress response error (aim: {0}, value: {1})", "OK", response));
                }
                this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "PV?", "Read voltage at Adress 0", 0, string.Empty);
                Thread.Sleep(ReadDelay);
                response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read Voltage response", 0, 0, string.Empty, true, string.Empty);
                // The readback is compared as a number, as the unit pads the rating from the IDN?
                // reply with decimals.
                if (Double.Parse(response, NumberStyles.Any, CultureInfo.InvariantCulture) != Double.Parse(this.maxVoltage[i], NumberStyles.Any, CultureInfo.InvariantCulture))
                {
                    throw new Exception(String.Format("Set voltage error (aim: {0}, value: {1})", this.maxVoltage[i], response));
                }

                this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "PC " + this.maxCurrent[i], "Set current", 0, string.Empty);
                Thread.Sleep(ReadDelay);
                response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read Current response", 0, 0, string.Empty, true, string.Empty);
                if (response != "OK")
                {
                    throw new Exception(String.Format("Set current error (aim: {0}, value: {1})", this.maxCurrent[i], response));
                }
                this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "PC?", "Read current settings at Adress " + i.ToString(), 0, string.Empty);
                Thread.Sleep(ReadDelay);
                response = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read Current response", 0, 0, string.Empty, true, string.Empty);
                // As with voltage, the comparison is numeric. A reply that is not a number throws
                // from Double.Parse rather than raising the error below.
                if (Double.Parse(response, NumberStyles.Any, CultureInfo.InvariantCulture) != Double.Parse(this.maxCurrent[i], NumberStyles.Any, CultureInfo.InvariantCulture))
                {
                    throw new Exception(String.Format("Set current error (aim: {0}, value: {1})", this.maxCurrent[i], response));
                }
            }
        }

        /// <summary>
        /// Waits one delay, then clears, reads ratings and applies base settings, in the order
        /// setBaseSettings depends on.
        /// </summary>
        public override void OnOpen()
        {
            Thread.Sleep(ReadDelay);
            setClsAll();
            GetCurrentRate();
            setBaseSettings();
        }

        /// <summary>
        /// Sends nothing on close, so the units keep their last output state and setpoints.
        /// </summary>
        public override void OnClose()
        { }

    }
}

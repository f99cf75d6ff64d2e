/*
 * Drives a four-channel programmable power supply by sending SCPI-style text commands through the
 * inherited Communication object and reading back the replies. Channels are 0-based in the API and
 * become 1-based channel lists such as "(@1)" inside each command. The voltage, current and
 * output-state setters each write a value, query it back, and throw if the reply cannot be parsed
 * or is outside a fixed tolerance. A failed write therefore shows up as an exception instead of a
 * silent mismatch. Reset acts on the whole instrument, and both opening and resetting select the
 * four-meter front panel view.
 */
using System;
using System.Threading;
using System.Globalization;

using LORREVEX.Framework.Forms;
using LORREVEX.Framework.Options;

namespace LORREVEX.Forms
{
	public class AgilentN6700B : LORREVEX.Forms.PowerSupply
	{
		/// <summary>
		/// Per-channel limits with one slot for each of the four channels, filled by GetLimits from
		/// the installed module type.
		/// </summary>
		private double[] voltMax;
		private double[] currMax;

		public AgilentN6700B(Line communication)
			: base(communication)
		{
			// Instrument-wide ceilings held by the base class; the per-channel arrays stay zeroed
			// until GetLimits fills them.
			this.VoltageMaximum = 100.0;
			this.CurrentMaximum = 20.0;
			this.currMax = new double [4];
			this.voltMax = new double [4];
		}

		/// <summary>
		/// Asks each of the four channels for its module type string and stores that module's
		/// voltage and current limits. Fresh arrays are allocated first. If an unknown type throws
		/// partway through, the channels already queried keep their values and the remaining ones
		/// stay zero.
		/// </summary>
		private void GetLimits()
		{
			string[] psType = new string[4];
			this.voltMax = new double [4];
			this.currMax = new double[4];

            this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "DISP:VIEW METER4", "Set 4 meter displayY", 0, string.Empty);

            for (int i = 0; i < 4; ++i)
			{
				psType[i] = this.GetPsType(i);
				switch (psType[i])
				{
					case "N6731B": this.voltMax[i] = 5; this.currMax[i] = 10; break;
					case "N6732B": this.voltMax[i] = 8; this.currMax[i] = 6.25; break;
					case "N6733B": this.voltMax[i] = 20; this.currMax[i] = 2.5; break;
					case "N6734B": this.voltMax[i] = 35; this.currMax[i] = 1.5; break;
					case "N6735B": this.voltMax[i] = 60; this.currMax[i] = 0.8; break;
					case "N6736B": this.voltMax[i] = 100; this.currMax[i] = 0.5; break;
					case "N6741B": this.voltMax[i] = 5; this.currMax[i] = 20; break;
					case "N6742B": this.voltMax[i] = 8; this.currMax[i] = 12.5; break;
					case "N6743B": this.voltMax[i] = 20; this.currMax[i] = 5; break;
					case "N6744B": this.voltMax[i] = 35; this.currMax[i] = 3; break;
					case "N6745B": this.voltMax[i] = 60; this.currMax[i] = 1.6; break;
					case "N6773A": this.voltMax[i] = 20; this.currMax[i] = 15; break;
					case "N6774A": this.voltMax[i] = 35; this.currMax[i] = 8.5; break;
					case "N6775A": this.voltMax[i] = 60; this.currMax[i] = 5; break;
					case "N6776A": this.voltMax[i] = 100; this.currMax[i] = 3; break;
					case "N6777A": this.voltMax[i] = 150; this.currMax[i] = 2; break;
					// Any type string not in the table, including an empty or unexpected reply,
					// stops the scan with an exception that names the reply.
					default: throw (new Exception(string.Format("Module {0} not defined)", psType[i])));
				}
			}
		}

		private string GetPsType(int channel)
		{
            this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "SYST:CHAN:MOD? (@" + (channel + 1) + ")", "Ged Module Type for channel " + (channel + 1), 0, string.Empty);
			return this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read Module Type", 0, 0, string.Empty, true, string.Empty);
		}

		protected override void OnSetPower(double value, int channel, bool powerOn)
		{
			string stringValue;
			stringValue = value.ToString("00.000", CultureInfo.InvariantCulture);
            this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "VOLT " + stringValue + ", (@" + (channel + 1) + ")", "Set voltage at channel " + (channel + 1), 0, string.Empty);

            this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "VOLT? (@" + (channel + 1) + ")", "Read voltage limit at channel " + (channel + 1), 0, string.Empty);
			string read = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read voltage limit response", 0, 0, string.Empty, true, string.Empty);

            double valueRead;
			try
			{
				valueRead = double.Parse(read, CultureInfo.InvariantCulture);
			}
			catch
			{
				throw (new Exception("Parse Error"));
			}
			// Rounding to five decimals strips floating-point noise before the tolerance check.
			// The length check runs only after a successful parse, so a short numeric reply such
			// as "12" still fails.
			valueRead = Math.Round(valueRead, 5);
			if (read.Length < 5) throw (new Exception(string.Format("Invalid response: {0}", read)));
			if (Math.Abs(value - valueRead) >= 0.031) throw (new Exception(string.Format("Set voltage error (aim: {0}, value: {1})", value, valueRead)));
		}

		/// <summary>
		/// Uses the same write-then-verify sequence as OnSetPower, but for the current limit and
		/// with a wider tolerance of 0.08. A request of 1.5 accepts readbacks above 1.42 and below
		/// 1.58.
		/// </summary>
		protected override void OnSetCurrent(double value, int channel, bool powerOn)
		{
			string stringValue;
			stringValue = value.ToString("00.000", CultureInfo.InvariantCulture);
            this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "CURR " + stringValue + ", (@" + (channel + 1) + ")", "Set current at channel " + (channel + 1), 0, string.Empty);

            this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "CURR? (@" + (channel + 1) + ")", "Read current limit at channel " + (channel + 1), 0, string.Empty);
			string read = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read current limit response", 0, 0, string.Empty, true, string.Empty);

            double valueRead;
			try
			{
				valueRead = double.Parse(read, CultureInfo.InvariantCulture);
			}
			catch
			{
				throw (new Exception("Parse Error"));
			}
			valueRead = Math.Round(valueRead, 5);
			if (read.Length < 5) throw (new Exception(string.Format("Invalid response: {0}", read)));
			if (Math.Abs(value - valueRead) >= 0.08) throw (new Exception(string.Format("Set current error (aim: {0}, value: {1})", value, valueRead)));
		}

		/// <summary>
		/// Switches the output on or off and confirms the change by reading the state back, which
		/// must be the integer 1 for on or 0 for off. A reply that is not an integer makes
		/// Convert.ToInt16 throw before the comparison.
		/// </summary>
		protected override void OnEnable(bool value, int channel)
		{
			int desired;
			if (value)
			{
                this.Communication.PortWrite(LORREVEX.Framework.Options.TraceLevel.Normal, string.Empty, "OUTP ON, (@" + (channel + 1) + ")", "Power on channel " + (channel + 1), 0, string.Empty);
				desired = 1;
			}
			else
			{
                this.Communication.PortWrite(LORREVEX.Framework.Options.TraceLevel.Normal, string.Empty, "OUTP OFF, (@" + (channel + 1) + ")", "Power off channel " + (channel + 1), 0, string.Empty);
				desired = 0;
			}
			this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "OUTP:STAT? (@" + (channel + 1) + ")", "Read power status" + (channel + 1), 0, string.Empty);
			string read = this.Communication.PortRead(TraceLevel.Normal, string.Empty, "Read power status response" + (channel + 1), 0, 0, string.Empty, true, string.Empty);
			int stateRead = Convert.ToInt16(read);
			if (stateRead != desired) throw (new Exception(string.Format("Set on/off error (aim: {0}, value: {1})", desired, stateRead)));
		}

		/// <summary>
		/// Only the call for channel 0 sends anything, because *RST and *CLS act on the whole
		/// instrument; calls for other channels return without effect. After the reset the method
		/// waits 500 ms, clears status and then reselects the four-meter view.
		/// </summary>
		protected override void OnReset(int channel)
		{
			if (channel == 0)
			{
                this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "*RST", "Reset", 0, string.Empty);
				Thread.Sleep(500);
                this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "*CLS", "Clear System", 0, string.Empty);
                this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "DISP:VIEW METER4", "Set 4 meter displayY", 0, string.Empty);
            }
		}

		protected override void OnMeasure(out double voltage, out double current, bool cyclic, int channel)
		{
			this.Measure(cyclic, out voltage, out current, channel);
		}

		/// <summary>
		/// Measures voltage and then current on one channel, using the Cyclic trace level for
		/// cyclic calls and Normal otherwise. Both replies are fetched and checked to be at least
		/// six characters long before either is parsed. NumberStyles.Any accepts signs, exponents
		/// and surrounding whitespace, so a reply like "+1.20000E+01" parses to 12.
		/// </summary>
		private void Measure(bool cyclic, out double voltage, out double current, int channel)
		{
			TraceLevel traceToUse = cyclic ? LORREVEX.Framework.Options.TraceLevel.Cyclic : LORREVEX.Framework.Options.TraceLevel.Normal;

			this.Communication.PortWrite(traceToUse, string.Empty, "MEAS:VOLT? (@" + (channel + 1) + ")", "Read voltage at channel " + (channel + 1), 0, string.Empty);
			string voltageRead = this.Communication.PortRead(traceToUse, string.Empty, "Read voltage response at channel " + (channel + 1), 0, 0, string.Empty, true, string.Empty);
			if (voltageRead.Length < 6) throw (new Exception(string.Format("Invalid response: {0}", voltageRead)));

			this.Communication.PortWrite(traceToUse, string.Empty, "MEAS:CURR? (@" + (channel + 1) + ")", "Read currentat channel " + (channel + 1), 0, string.Empty);
			string currentRead = this.Communication.PortRead(traceToUse, string.Empty, "Read current responseat channel " + (channel + 1), 0, 0, string.Empty, true, string.Empty);
			if (currentRead.Length < 6) throw (new Exception(string.Format("Invalid response: {0}", currentRead)));

			try { voltage = double.Parse(voltageRead, NumberStyles.Any, CultureInfo.InvariantCulture); }
			catch (Exception e)
			{
				// The parse failure is rethrown with the raw reply and the original message, so
				// the log shows what the instrument actually sent.
				throw (new Exception(string.Format("Read voltage error (response: {0}, exception: {1}", voltageRead, e.Message)));
			}
			try { current = double.Parse(currentRead, NumberStyles.Any, CultureInfo.InvariantCulture); }
			catch (Exception e)
			{
				throw (new Exception(string.Format("Read current error (response: {0}, exception: {1}", currentRead, e.Message)));
			}
		}

		protected override void OnSetSense(bool sense, int channel, bool powerOn)
		{
		}

		protected override void OnSetFan(bool fan, int channel, bool powerOn)
		{
		}

		/// <summary>
		/// Opening only selects the four-meter display; no limits or output state are read here.
		/// </summary>
		public override void OnOpen()
		{
            this.Communication.PortWrite(TraceLevel.Normal, string.Empty, "DISP:VIEW METER4", "Set 4 meter displayY", 0, string.Empty);
        }

		public override void OnClose()
		{
		}
	}
}

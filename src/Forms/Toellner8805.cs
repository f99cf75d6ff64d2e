using System;
using System.Globalization;
using System.Windows.Forms;
using System.Threading;
using LORREVEX.Forms;
using LORREVEX.Framework.Forms;
using LORREVEX.Framework.Forms.Devices;
using LORREVEX.Framework.Files;
using LORREVEX.Framework.Options;


namespace LORREVEX.Forms
{
	/// <summary>
	/// Class for the Toellner power supply.
	/// </summary>
	public class Toellner8805 : PowerSupply
	{
		#region Constants

		/// <summary>
		/// The response delay in milliseconds.
		/// </summary>
		private const Int32 ReadDelay = 0;

		#endregion

		#region Operation

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="communication">The communication.</param>
		public Toellner8805(Line communication) : base(communication)
		{
		}

		/// <summary>
		/// Open event executed by the form.
		/// </summary>
		public override void OnOpen()
		{
		}

		/// <summary>
		/// Close event executed by the form.
		/// </summary>
		public override void OnClose()
		{
		}
		#endregion

		#region Power supply update functions

		/// <summary>
		/// Set power.
		/// </summary>
		/// <param name="value">The voltage.</param>
		/// <param name="channel">The channel to use.</param>
		/// <param name="powerOn">True, if the power source is on.</param>
		protected override void OnSetPower(Double value, Int32 channel, bool powerOn)
		{
			// The fixed "00.000" pattern with invariant culture always uses a dot. For example,
			// 5.5 becomes "05.500" and 12.3456 rounds to "12.346". The read-back below compares
			// strings exactly, so the instrument must echo this exact form.
			String vs = value.ToString("00.000", CultureInfo.InvariantCulture);
			// The appended "*OPC?" makes the instrument answer "1" once the command is done.
			// ReceiveOPC must consume that reply before "V?" is sent, or the "1" would be read as
			// the voltage.
			Communication.PortWrite(TraceLevel.Normal, String.Empty, String.Format("V {0};*OPC?", vs), "Set voltage", 0, String.Empty);
			ReceiveOPC();

			Communication.PortWrite(TraceLevel.Normal, String.Empty, "V?", "Read voltage", 0, String.Empty);
			// ReadDelay is 0, so this only yields the thread's time slice.
			Thread.Sleep(ReadDelay);
			String rs = Communication.PortRead(TraceLevel.Normal, String.Empty, "Read voltage response", 0, 0, String.Empty, true, String.Empty);

			// This is a text comparison, not a numeric one. "5.500" against "05.500" fails even
			// though the values are equal.
			if (rs != vs)
			{
				throw new Exception(String.Format("Set voltage error (aim: {0}, value: {1})", vs, rs));
			}
		}

		/// <summary>
		/// Set current.
		/// </summary>
		/// <param name="value">The current.</param>
		/// <param name="channel">The channel to use.</param>
		/// <param name="powerOn">True, if the power source is on.</param>
		protected override void OnSetCurrent(Double value, Int32 channel, bool powerOn)
		{
			// This uses the same "00.000" formatting and exact read-back rule as OnSetPower.
			String vs = value.ToString("00.000", CultureInfo.InvariantCulture);
			Communication.PortWrite(TraceLevel.Normal, String.Empty, String.Format("C {0};*OPC?", vs), "Set maximum current", 0, String.Empty);
			ReceiveOPC();

			Communication.PortWrite(TraceLevel.Normal, String.Empty, "C?", "Read maximum current", 0, String.Empty);
			Thread.Sleep(ReadDelay);
			String rs = Communication.PortRead(TraceLevel.Normal, String.Empty, "Read maximum current response", 0, 0, String.Empty, true, String.Empty);

			if (rs != vs)
			{
				throw new Exception(String.Format("Set maximum current error (aim: {0}, value: {1})", vs, rs));
			}
		}

		/// <summary>
		/// Enable outputs.
		/// </summary>
		/// <param name="value">Enable if true.</param>
		/// <param name="channel">The channel to use.</param>
		protected override void OnEnable(bool value, Int32 channel)
		{
			if (value)
			{
				// Each branch sends one "*OPC?" and consumes its reply before the shared "EX?"
				// query.
				Communication.PortWrite(TraceLevel.Normal, String.Empty, "EX 1;*OPC?", "Power on", 0, String.Empty);
				ReceiveOPC();

				Communication.PortWrite(TraceLevel.Normal, String.Empty, "EX?", "Read power status", 0, String.Empty);
			}
			else
			{
				Communication.PortWrite(TraceLevel.Normal, String.Empty, "EX 0;*OPC?", "Power off", 0, String.Empty);
				ReceiveOPC();

				Communication.PortWrite(TraceLevel.Normal, String.Empty, "EX?", "Read power status", 0, String.Empty);
			}
			// The read below is shared by both branches and answers the "EX?" query.
			Thread.Sleep(ReadDelay);
			String rs = Communication.PortRead(TraceLevel.Normal, String.Empty, "Read power status response", 0, 0, String.Empty, true, String.Empty);

			Int32 status;
			try
			{
				// NumberStyles.Any allows whitespace, a sign and a decimal point. "1.0" parses as
				// 1, but "1.5" throws.
				status = Int32.Parse(rs, NumberStyles.Any, CultureInfo.InvariantCulture);
			}
			catch (Exception exception)
			{
				// A parse failure is re-thrown with the raw response so the reply can be seen in
				// the message.
				throw new Exception(String.Format("Set on/off error (response: {0}, Exception: {1})", rs, exception.Message));
			}
			// The status read back must equal the requested state, as 1 or 0.
			if (status != (value ? 1 : 0))
			{
				throw new Exception(String.Format("Set on/off error (aim: {0}, value: {1})", (value ? 1 : 0), status));
			}
		}

		/// <summary>
		/// Set sense.
		/// </summary>
		/// <param name="sense">The sense.</param>
		/// <param name="channel">The channel to use.</param>
		/// <param name="powerOn">True, if the power source is on.</param>
		protected override void OnSetSense(bool sense, Int32 channel, bool powerOn)
		{
			// This follows the same pattern as OnEnable: set, consume the OPC reply, query, parse
			// and compare with 1 or 0.
			Communication.PortWrite(TraceLevel.Normal, String.Empty, String.Format("S {0};*OPC?", sense ? "1" : "0"), "Set sense " + (sense ? "on" : "off"), 0, String.Empty);
			ReceiveOPC();

			Communication.PortWrite(TraceLevel.Normal, String.Empty, "S?", "Read sense status", 0, String.Empty);
			Thread.Sleep(ReadDelay);
			String rs = Communication.PortRead(TraceLevel.Normal, String.Empty, "Read sense status response", 0, 0, String.Empty, true, String.Empty);

			Int32 status;
			try
			{
				status = Int32.Parse(rs, NumberStyles.Any, CultureInfo.InvariantCulture);
			}
			catch (Exception exception)
			{
				throw new Exception(String.Format("Set sense error (response: {0}, Exception: {1})", rs, exception.Message));
			}
			if (status != (sense ? 1 : 0))
			{
				throw new Exception(String.Format("Set sense error (aim: {0}, value: {1})", (sense ? 1 : 0), status));
			}
		}

		/// <summary>
		/// Set the fan output.
		/// </summary>
		/// <param name="fan">The value.</param>
		/// <param name="channel">The channel to use.</param>
		/// <param name="powerOn">True, if the power source is on.</param>
		protected override void OnSetFan(bool fan, int channel, bool powerOn)
		{
			// This follows the same pattern as OnEnable, using the FAN command.
			Communication.PortWrite(TraceLevel.Normal, String.Empty, String.Format("FAN {0};*OPC?", fan ? "1" : "0"), "Set fan " + (fan ? "on" : "off"), 0, String.Empty);
			ReceiveOPC();

			Communication.PortWrite(TraceLevel.Normal, String.Empty, "FAN?", "Read fan status", 0, String.Empty);
			Thread.Sleep(ReadDelay);
			String rs = Communication.PortRead(TraceLevel.Normal, String.Empty, "Read fan status response", 0, 0, String.Empty, true, String.Empty);

			Int32 status;
			try
			{
				status = Int32.Parse(rs, NumberStyles.Any, CultureInfo.InvariantCulture);
			}
			catch (Exception exception)
			{
				throw new Exception(String.Format("Set fan error (response: {0}, Exception: {1})", rs, exception.Message));
			}
			if (status != (fan ? 1 : 0))
			{
				throw new Exception(String.Format("Set fan error (aim: {0}, value: {1})", (fan ? 1 : 0), status));
			}
		}

		/// <summary>
		/// Reset the power supply.
		/// </summary>
		/// <param name="channel">The channel to use.</param>
		protected override void OnReset(Int32 channel)
		{
			// No command in this class uses channel. Reset waits only for the OPC reply and reads
			// nothing back.
			Communication.PortWrite(TraceLevel.Normal, String.Empty, "*RST;*OPC?", "Reset", 0, String.Empty);
			ReceiveOPC();
		}

		/// <summary>
		/// Receive the operation complete response from the instrument.
		/// </summary>
		private void ReceiveOPC()
		{
			// This must be called exactly once for each "*OPC?" sent. An unread or extra reply
			// would shift every later response by one.
			Thread.Sleep(ReadDelay);
			String rs = Communication.PortRead(TraceLevel.Normal, String.Empty, "Read operation complete response", 0, 0, String.Empty, true, String.Empty);

			Int32 status;
			try
			{
				status = Int32.Parse(rs, NumberStyles.Any, CultureInfo.InvariantCulture);
			}
			catch (Exception exception)
			{
				throw new Exception(String.Format("Set operation complete error (response: {0}, Exception: {1})", rs, exception.Message));
			}
			// Any reply other than 1 is treated as the command not completing.
			if (status != 1)
			{
				throw new Exception(String.Format("Set operation complete error (aim: {0}, value: {1})", 1, status));
			}
		}

		/// <summary>
		/// Measure and report to the form.
		/// </summary>
		/// <param name="voltage">The measured voltage.</param>
		/// <param name="current">The measured current.</param>
		/// <param name="cyclic">The cyclic flag.</param>
		/// <param name="channel">The channel to use.</param>
		protected override void OnMeasure(out Double voltage, out Double current, bool cyclic, Int32 channel)
		{
			// The channel argument is not used; one "M?" query returns both readings.
			Measure(cyclic, out voltage, out current);
		}

		/// <summary>
		/// Measure voltage and current and return a message.
		/// </summary>
		/// <param name="cyclic">Cyclic access flag.</param>
		/// <param name="voltage">The voltage.</param>
		/// <param name="current">The current.</param>
		private void Measure(bool cyclic, out double voltage, out double current)
		{
			// Cyclic polling traces at Verbose and single reads trace at Minimum, so repeated
			// polling only shows at higher trace settings.
			TraceLevel traceLevel = cyclic ? TraceLevel.Verbose : TraceLevel.Minimum;

			Communication.PortWrite(traceLevel, String.Empty, "M?", "Read voltage and current", 0, String.Empty);
			Thread.Sleep(ReadDelay);
			String rs = Communication.PortRead(traceLevel, String.Empty, "Read voltage and current response", 0, 0, String.Empty, true, String.Empty);
			// The reply must be exactly two comma-separated numbers. For example, "12.000, 1.500"
			// gives a voltage of 12.0 and a current of 1.5.
			String[] rsa = rs.Split(',');
			try
			{
				// The count check sits inside the try so that it, too, is reported with the raw
				// response.
				if (rsa.Length != 2)
				{
					throw new Exception("Invalid response format (number of values)");
				}
				voltage = Double.Parse(rsa[0].Trim(), NumberStyles.Any, CultureInfo.InvariantCulture);
				current = Double.Parse(rsa[1].Trim(), NumberStyles.Any, CultureInfo.InvariantCulture);
			}
			catch (Exception exception)
			{
				throw new Exception(String.Format("Read voltage and current error (response: {0}, exception: {1}", rs, exception.Message));
			}
		}
		#endregion
	}
}

using System;
using System.Windows.Forms;
using LORREVEX.Forms;
using LORREVEX.Framework.Forms;
using LORREVEX.Framework.Forms.Devices;
using LORREVEX.Framework.Files;
using LORREVEX.Framework.Options;

namespace LORREVEX.Forms
{
	/// <summary>
	/// The synchronization of two form threads.
	/// </summary>
	public abstract class PowerSupply
	{
		/// <summary>
		/// Synchronization variable for the simultaneous power-on of two power supplies.
		/// </summary>
		public bool SyncPowerOn;

		#region Operation

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="communication">The communication line to use.</param>
		protected PowerSupply(Line communication)
		{
			// Update the communication.
			Communication = communication;
		}

		/// <summary>
		/// Measure and report to the form.
		/// </summary>
		/// <param name="voltage">The measured voltage.</param>
		/// <param name="current">The measured current.</param>
		/// <param name="cyclic">The cyclic flag.</param>
		/// <param name="channel">The channel to use.</param>
		public void Measure(out double voltage, out double current, bool cyclic, int channel)
		{
			// The outputs are set first so they are defined even when the line is inactive and no
			// measurement happens.
			voltage = 0.0;
			current = 0.0;
			// When the line is inactive, the call does nothing and the outputs stay 0.0. An active
			// line that is not open throws instead. Every public wrapper in this class follows
			// this guard and then calls its On* override. An override can therefore assume the
			// line is open.
			if (Communication.IsActive())
			{
				if (!Communication.IsOpen())
				{
					throw new Exception("Communication closed");
				}
				OnMeasure(out voltage, out current, cyclic, channel);
			}
		}

		/// <summary>
		/// Set power.
		/// </summary>
		/// <param name="value">The voltage.</param>
		/// <param name="channel">The channel to use.</param>
		/// <param name="powerOn">True, if the power source is on.</param>
		public void SetPower(double value, int channel, bool powerOn)
		{
			// This has the same guard as Measure. The voltage is passed on unchanged;
			// VoltageMaximum is not applied here.
			if (Communication.IsActive())
			{
				if (!Communication.IsOpen())
				{
					throw new Exception("Communication closed");
				}
				OnSetPower(value, channel, powerOn);
			}
		}

		/// <summary>
		/// Set current.
		/// </summary>
		/// <param name="value">The current.</param>
		/// <param name="channel">The channel to use.</param>
		/// <param name="powerOn">True, if the power source is on.</param>
		public void SetCurrent(double value, int channel, bool powerOn)
		{
			// This has the same guard as Measure. The current is passed on unchanged;
			// CurrentMaximum is not applied here.
			if (Communication.IsActive())
			{
				if (!Communication.IsOpen())
				{
					throw new Exception("Communication closed");
				}
				OnSetCurrent(value, channel, powerOn);
			}
		}

		/// <summary>
		/// Voltage maximum.
		/// </summary>
		public double VoltageMaximum = 30.0;

		/// <summary>
		/// Current maximum.
		/// </summary>
		public double CurrentMaximum = 120.0;

		/// <summary>
		/// Enable outputs.
		/// </summary>
		/// <param name="value">Enable if true.</param>
		/// <param name="channel">The channel to use.</param>
		public void Enable(bool value, int channel)
		{
			// This has the same guard as Measure. It is a silent no-op on an inactive line.
			if (Communication.IsActive())
			{
				if (!Communication.IsOpen())
				{
					throw new Exception("Communication closed");
				}
				OnEnable(value,channel);
			}
		}

		/// <summary>
		/// Close communication line?
		/// </summary>
		/// <returns>true if communication is open.</returns>
		public bool IsOpen()
		{
			// An inactive line reports false even though the other calls treat it as a no-op
			// rather than an error.
			if (Communication.IsActive()) return Communication.IsOpen();
			return false;
		}

		/// <summary>
		/// Reset the power supply.
		/// </summary>
		/// <param name="channel">The channel to use.</param>
		public void Reset(int channel)
		{
			// This has the same guard as Measure.
			if (Communication.IsActive())
			{
				if (!Communication.IsOpen())
				{
					throw new Exception("Communication closed");
				}
				OnReset(channel);
			}
		}

		/// <summary>
		/// Set the sense mode.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="channel">The channel to use.</param>
		/// <param name="powerOn">True, if the power source is on.</param>
		public void SetSense(bool value, int channel, bool powerOn)
		{
			if (Communication.IsActive())
			{
				if (!Communication.IsOpen())
				{
					throw new Exception("Communication closed");
				}
				OnSetSense(value, channel, powerOn);
			}
		}

		/// <summary>
		/// Set the fan output.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="channel">The channel to use.</param>
		/// <param name="powerOn">True, if the power source is on.</param>
		public void SetFan(bool value, int channel, bool powerOn)
		{
			if (Communication.IsActive())
			{
				if (!Communication.IsOpen())
				{
					throw new Exception("Communication closed");
				}
				OnSetFan(value, channel, powerOn);
			}
		}

		/// <summary>
		/// The open event executed by the form.
		/// </summary>
		public abstract void OnOpen();

		/// <summary>
		/// The close event executed by the form.
		/// </summary>
		public abstract void OnClose();

		#endregion

		#region Properties

		/// <summary>
		/// The communication line.
		/// </summary>
		protected Line Communication { get; private set; }

		/// <summary>
		/// The settings.
		/// </summary>
		public Settings[] Settings { get; set; }

		#endregion

		#region Protected power suppy update functions

		/// <summary>
		/// Set power.
		/// </summary>
		/// <param name="value">The voltage.</param>
		/// <param name="channel">The channel to use.</param>
		/// <param name="powerOn">True, if the power source is on.</param>
		protected abstract void OnSetPower(double value, int channel, bool powerOn);

		/// <summary>
		/// Set current.
		/// </summary>
		/// <param name="value">The current.</param>
		/// <param name="channel">The channel to use.</param>
		/// <param name="powerOn">True, if the power source is on.</param>
		protected abstract void OnSetCurrent(double value, int channel, bool powerOn);

		/// <summary>
		/// Enable outputs.
		/// </summary>
		/// <param name="value">Enable if true.</param>
		/// <param name="channel">The channel to use.</param>
		protected abstract void OnEnable(bool value, int channel);

		/// <summary>
		/// Reset the power supply.
		/// </summary>
		/// <param name="channel">The channel to use.</param>
		protected abstract void OnReset(int channel);

		/// <summary>
		/// Measure and report to the form.
		/// </summary>
		/// <param name="voltage">The measured voltage.</param>
		/// <param name="current">The measured current.</param>
		/// <param name="cyclic">The cyclic flag.</param>
		/// <param name="channel">The channel to use.</param>
		protected abstract void OnMeasure(out double voltage, out double current, bool cyclic, int channel);

		/// <summary>
		/// Set sense.
		/// </summary>
		/// <param name="sense">The value.</param>
		/// <param name="channel">The channel to use.</param>
		/// <param name="powerOn">True, if the power is on.</param>
		protected abstract void OnSetSense(bool sense, int channel, bool powerOn);

		/// <summary>
		/// Set the fan output.
		/// </summary>
		/// <param name="fan">The value.</param>
		/// <param name="channel">The channel to use.</param>
		/// <param name="powerOn">True, if the power source is on.</param>
		protected abstract void OnSetFan(bool fan, int channel, bool powerOn);

		#endregion
	}
}

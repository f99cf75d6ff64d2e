/*
 * Provides a per-channel power supply control card and its supporting types. PowerSupplyScript is
 * a COM-visible base for device scripts, where each hook does nothing or returns an empty default
 * until overridden. Settings turns operator and remote commands into calls on a PowerSupply, and
 * PowerSupplyOptionsData holds the single- and multi-channel card configuration. Settings is built
 * from a SettingsOptions entry, a PowerSupply and a Chart. Control changes, the power buttons,
 * SetEvent and SetValue all lead to IOAction, which writes current, voltage, sense and fan to the
 * device and records the output on the chart. Cards linked through AddToPowerOnSyncList follow
 * this card's power state, and setpoints are written back into the SettingsOptions the card was
 * built with.
 */
using System;
using System.Collections.Generic;
using LORREVEX.Framework.Logger;
using LORREVEX.Options;
using LORREVEX.Properties;
using LORREVEX.Framework.Options;
using LORREVEX.Framework.Forms;

#pragma warning disable 169		// Never used field or mehtod.
#pragma warning disable 414


namespace LORREVEX.POWERSUPPLY
{
    using System;
    using System.Runtime.InteropServices;
    using LORREVEX.Framework.Interface;

	#region InterfaceScript

	[ClassInterface( ClassInterfaceType.None )]
	[ComVisible( true )]
	public class PowerSupplyScript : Script
	{
		/// <summary>
		/// Casts the base Interface on every read; if Interface holds another type the cast throws
		/// InvalidCastException.
		/// </summary>
		public PowerSupplyInterface PowerSupply
		{
			get
			{
				return (PowerSupplyInterface) Interface;
			}
		}

		public virtual void OnSetPower( double value, int channel, bool powerOn )
		{ }

		public virtual void OnSetCurrent( double value, int channel, bool powerOn )
		{ }

		public virtual void OnEnable( bool value, int channel )
		{ }

		public virtual void OnReset( int channel )
		{ }

		/// <summary>
		/// The default reports Card.NoValue for both values, the same marker GetValue uses for no
		/// value. Scripts that measure must override this.
		/// </summary>
		public virtual void OnMeasure( out double voltage, out double current, bool cyclic, int channel )
		{
			voltage = Card.NoValue;
			current = Card.NoValue;
		}

		public virtual void OnSetSense( bool sense, int channel, bool powerOn )
		{ }

		public virtual void OnSetFan( bool fan, int channel, bool powerOn )
		{ }

		public virtual void OnOpen( )
		{ }

		public virtual void OnClose( )
		{ }

		#region Communication with devices

		/// <summary>
		/// The default I/O hooks write nothing, read an empty string and report no pending data or
		/// bytes, so a script without a transport acts as a silent device.
		/// </summary>
		public virtual void OnWrite( string message )
		{ }

		public virtual string OnRead( )
		{
			return String.Empty;
		}

		public virtual bool OnDataAvailable( )
		{
			return false;
		}

		public virtual int OnBytesAvailable( )
		{
			return 0;
		}

		public virtual void OnClear( )
		{ }

		#endregion
	}
	
	#endregion
}

namespace LORREVEX.Forms
{
    	#region Control

		/// <summary>
		/// The visualization part of an PowerSupply.
		/// </summary>
		public class Settings : Card
		{
			#region Members

			private readonly LORREVEX.Options.SettingsOptions settingsOptions;
			private readonly PowerSupply powerSupply;
			private readonly Chart chart;
			/// <summary>
			/// Set only as the last step of the full constructor. Until then the StateChanged
			/// handlers do nothing, so the control values assigned during construction neither
			/// reach the device nor overwrite settingsOptions.
			/// </summary>
			private readonly bool initCompleted;
			private bool powerOn;
			/// <summary>
			/// True only while Reset runs, so StateChanged raised by zeroing the controls skips
			/// IOAction; the handlers still store the zeros in settingsOptions.
			/// </summary>
			private bool resetActive;
			private bool fan;
			private bool sense;
			private readonly int channel;
			/// <summary>
			/// Upper bound fixed at construction; SetLimits can lower the control maximum below it
			/// but never raise it above.
			/// </summary>
			private readonly decimal maxVoltage;
			private readonly decimal maxCurrent;
			/// <summary>
			/// Cards whose power state follows this one; filled by AddToPowerOnSyncList and walked
			/// by the parameterless SyncPowerOn.
			/// </summary>
			private readonly List<Settings> syncSettings = new List<Settings>( );
			#endregion

			#region Function

			#region Standard Functions

			/// <summary>
			/// Designer constructor: powerSupply, chart and settingsOptions stay null and
			/// initCompleted stays false, so the StateChanged handlers do nothing on this path.
			/// </summary>
			public Settings( )
			{
				this.InitializeComponent();
			}

			/// <summary>
			/// Initialize instance.
			/// </summary>
			/// <param name="logger">Logger.</param>
			/// <param name="trace">Trace.</param>
			/// <param name="settingsOptions">The settings options.</param>
			public Settings( Logger logger, Trace trace, LORREVEX.Options.SettingsOptions settingsOptions, PowerSupply powerSupply, Chart chart, int channel, decimal maxVoltage, decimal maxCurrent )
				: base( logger, trace, settingsOptions.CardName, -1, settingsOptions )
			{
				this.channel = channel; 
				// The card limit is the smaller of the requested and the device maximum; for
				// example, a requested 30 with a device maximum of 20.5 gives 20.5.
				this.maxVoltage = Math.Min( maxVoltage, (decimal) powerSupply.VoltageMaximum );
				this.maxCurrent = Math.Min( maxCurrent, (decimal) powerSupply.CurrentMaximum );
				this.settingsOptions = settingsOptions;
				this.powerSupply = powerSupply;
				this.chart = chart;
				this.sense = settingsOptions.Sense;
				this.fan = settingsOptions.Fan;
				// Runs after the fields are set, and its designer default Maximum of 24 is
				// replaced below with the computed limits.
				this.InitializeComponent();
				this.voltageAnalogOutputControl.Ranges = new Framework.Options.Range[ ] { new Framework.Options.Range( ) { Index = 0, Unit = "V" } };
				this.voltageAnalogOutputControl.RangeIndex = 0;
				this.currentAnalogOutputControl.Ranges = new Framework.Options.Range[ ] { new Framework.Options.Range( ) { Index = 0, Unit = "A" } };
				this.currentAnalogOutputControl.RangeIndex = 0;
				// The maxima are set before Value so that stored setpoints are checked against the
				// card's limits, not the designer default.
				this.voltageAnalogOutputControl.Maximum = this.maxVoltage;
				this.currentAnalogOutputControl.Maximum = this.maxCurrent;
				// If assigning a stored setpoint throws, for example because it exceeds the new
				// maximum, the exception is logged as a critical warning and both voltage and
				// current are reset to 0 in the options and the controls.
				try
				{
					this.voltageAnalogOutputControl.Value = (decimal) settingsOptions.Voltage;
					this.currentAnalogOutputControl.Value = (decimal) settingsOptions.Current;
				}
				catch ( Exception ex )
				{
					this.Logger.Log( this.GetType( ).ToString( ), LogLevel.CriticalWarning, ex );
					settingsOptions.Voltage = 0.0;
					this.voltageAnalogOutputControl.Value = 0;
					settingsOptions.Current = 0.0;
					this.currentAnalogOutputControl.Value = 0;
				}

				// Set last so that none of the assignments above triggered IOAction.
				this.initCompleted = true;
			}

			#endregion

			#region New Functions

			#region Event Handler

			/// <summary>
			/// Layout is recomputed when the card is shown and on every resize; failures are logged
			/// with their stack trace and not rethrown.
			/// </summary>
			private void SettingsShown( object sender, EventArgs e )
			{
				try
				{
					this.AdjustControls( );
				}
				catch ( Exception ex )
				{
					this.Logger.Log( this.GetType( ).ToString( ), LogLevel.Error, ex );
					this.Logger.Log( this.GetType( ).ToString( ), LogLevel.ErrorTrace, ex.StackTrace );
				}
			}

			private void SettingsSizeChanged( object sender, EventArgs e )
			{
				try
				{
					this.AdjustControls( );
				}
				catch ( Exception ex )
				{
					this.Logger.Log( this.GetType( ).ToString( ), LogLevel.Error, ex );
					this.Logger.Log( this.GetType( ).ToString( ), LogLevel.ErrorTrace, ex.StackTrace );
				}
			}

			/// <summary>
			/// Above 400 pixels wide, the layout is two columns of (width-16)/2 with a 4-pixel
			/// margin and an 8-pixel gap; 482 wide gives w=233 and a right column starting at 245.
			/// Otherwise it is one column of width-8, stacking voltage, current, on and off at tops
			/// 4, h+8, 2h+12 and 3h+16.
			/// </summary>
			private void AdjustControls( )
			{
				if ( this.ClientSize.Width > 400 )
				{
					int w = ( this.ClientSize.Width - 16 ) / 2;
					int h = this.voltageAnalogOutputControl.Height;
					this.voltageAnalogOutputControl.Top = 4;
					this.voltageAnalogOutputControl.Left = 4;
					this.voltageAnalogOutputControl.Width = w;
					this.currentAnalogOutputControl.Top = 4;
					this.currentAnalogOutputControl.Left = w + 12;
					this.currentAnalogOutputControl.Width = w;
					// The button row is placed from the analog control height h; the buttons' own
					// height is not part of the calculation.
					this.powerOnButton.Top = h + 8;
					this.powerOnButton.Left = 4;
					this.powerOnButton.Width = w;
					this.powerOffButton.Top = h + 8;
					this.powerOffButton.Left = w + 12;
					this.powerOffButton.Width = w;
				}
				else
				{
					int w = this.ClientSize.Width - 8;
					int h = this.voltageAnalogOutputControl.Height;
					this.voltageAnalogOutputControl.Top = 4;
					this.voltageAnalogOutputControl.Left = 4;
					this.voltageAnalogOutputControl.Width = w;
					this.currentAnalogOutputControl.Top = h + 8;
					this.currentAnalogOutputControl.Left = 4;
					this.currentAnalogOutputControl.Width = w;
					this.powerOnButton.Top = 2 * h + 12;
					this.powerOnButton.Left = 4;
					this.powerOnButton.Width = w;
					this.powerOffButton.Top = 3 * h + 16;
					this.powerOffButton.Left = 4;
					this.powerOffButton.Width = w;
				}
			}

			/// <summary>
			/// IOAction runs before the option is written, so if the device call throws,
			/// settingsOptions.Voltage keeps its old value and the error is only logged.
			/// </summary>
			private void VoltageAnalogOutputControlStateChanged( object sender, EventArgs e )
			{
				try
				{
					if ( this.initCompleted )
					{
						if ( !this.resetActive )
						{
							this.IOAction( );
						}
						this.settingsOptions.Voltage = (double) this.voltageAnalogOutputControl.Value;
					}
				}
				catch ( Exception ex )
				{
					this.Logger.Log( this.GetType( ).ToString( ), LogLevel.Error, ex );
					this.Logger.Log( this.GetType( ).ToString( ), LogLevel.ErrorTrace, ex.StackTrace );
				}
			}

			/// <summary>
			/// Same rules as the voltage handler: nothing happens before construction completes, no
			/// device call during Reset, and the option is updated only after IOAction succeeds.
			/// </summary>
			private void CurrentAnalogOutputControlStateChanged( object sender, EventArgs e )
			{
				try
				{
					if ( this.initCompleted )
					{
						if ( !this.resetActive )
						{
							this.IOAction( );
						}
						this.settingsOptions.Current = (double) this.currentAnalogOutputControl.Value;
					}
				}
				catch ( Exception ex )
				{
					this.Logger.Log( this.GetType( ).ToString( ), LogLevel.Error, ex );
					this.Logger.Log( this.GetType( ).ToString( ), LogLevel.ErrorTrace, ex.StackTrace );
				}
			}

			/// <summary>
			/// The flag is set before IOAction because IOAction reads it to choose the enable order
			/// and the chart values.
			/// </summary>
			private void PowerOnButtonClick( object sender, EventArgs e )
			{
				try
				{
					this.powerOn = true;
					this.IOAction( );
				}
				catch ( Exception ex )
				{
					this.Logger.Log( this.GetType( ).ToString( ), LogLevel.Error, ex );
					this.Logger.Log( this.GetType( ).ToString( ), LogLevel.ErrorTrace, ex.StackTrace );
				}
			}

			private void PowerOffButtonClick( object sender, EventArgs e )
			{
				try
				{
					this.powerOn = false;
					this.IOAction( );
				}
				catch ( Exception ex )
				{
					this.Logger.Log( this.GetType( ).ToString( ), LogLevel.Error, ex );
					this.Logger.Log( this.GetType( ).ToString( ), LogLevel.ErrorTrace, ex.StackTrace );
				}
			}

			#endregion	// Event Handler

			/// <summary>
			/// The order depends on the target state. Turning off disables the output and updates
			/// the linked cards before the setpoints are written. Turning on writes the setpoints,
			/// updates the linked cards, then enables the output last. Every setter also receives
			/// powerOn. The chart gets (v, c) when on and (0, 0) when off, so it shows the output
			/// rather than the stored setpoint.
			/// </summary>
			private void IOAction( )
			{
				if ( !this.powerOn )
				{
					this.powerSupply.Enable( false, this.channel );
					this.SyncPowerOn( );
				}
				// Current is written before voltage, and sense and fan follow; the same order is
				// repeated in SyncPowerOn(bool).
				double c = (double) this.currentAnalogOutputControl.Value;
				this.powerSupply.SetCurrent( c, this.channel, this.powerOn );
				double v = (double) this.voltageAnalogOutputControl.Value;
				this.powerSupply.SetPower( v, this.channel, this.powerOn );
				this.powerSupply.SetSense( this.sense, this.channel, this.powerOn );
				this.powerSupply.SetFan( this.fan, this.channel, this.powerOn );
				if ( this.powerOn )
				{
					this.SyncPowerOn( );
					this.powerSupply.Enable( true, this.channel );
				}
				this.powerOnButton.Image = this.powerOn ? LORREVEX.Properties.Resources.green_on_16 : LORREVEX.Properties.Resources.red_off_16;
				if ( this.powerOn )
				{
					this.chart.AddSettings( v, c );
				}
				else
				{
					this.chart.AddSettings( 0.0, 0.0 );
				}
			}


			#region Interface handling

			/// <summary>
			/// Zeroes both setpoints while resetActive keeps their handlers from calling IOAction,
			/// then resets the channel and reapplies sense and fan from settingsOptions with the
			/// power off. The sense and fan fields are left as they are, so values set through
			/// SetValue are used again by the next IOAction. Linked cards are not touched, and
			/// finally clears resetActive even if a device call throws.
			/// </summary>
			public void Reset( )
			{
				this.resetActive = true;
				try
				{
					this.voltageAnalogOutputControl.Value = 0;
					this.currentAnalogOutputControl.Value = 0;
					this.powerOn = false;
					this.powerOnButton.Image = LORREVEX.Properties.Resources.red_off_16;
					this.powerSupply.Reset( this.channel );
					this.powerSupply.SetSense( this.settingsOptions.Sense, this.channel, this.powerOn );
					this.powerSupply.SetFan( this.settingsOptions.Fan, this.channel, this.powerOn );
					this.chart.AddSettings( 0.0, 0.0 );
				}
				finally
				{
					this.resetActive = false;
				}
			}				
	
			/// <summary>
			/// Returns 1 for "PowerOn" or "PowerOff" (exact, case-sensitive match) and 0 for any
			/// other name; a query only reports the match. Exceptions from IOAction propagate to
			/// the caller.
			/// </summary>
			public override int SetEvent( string name, bool query, bool store )
			{
				int nbFound = 0;
				if ( name == "PowerOn" )
				{
					nbFound++;
					if ( !query )
					{
						this.powerOn = true;
						IOAction( );
					}
				}
				else if ( name == "PowerOff" )
				{
					nbFound++;
					if ( !query )
					{
						this.powerOn = false;
						IOAction( );
					}
				}
				return nbFound;
			}

			/// <summary>
			/// Set a named value.
			/// </summary>
			/// <param name="name">Name of value.</param>
			/// <param name="value">New named value.</param>
			/// <param name="query">Flag if command is only a query.</param>
			/// <returns>Found flag.</returns>
			public override int SetValue( string name, string value, bool query, bool store )
			{
				// Returns 1 for a known name and 0 otherwise. Values are parsed with
				// Convert.ToDecimal using the current culture: text that is not a number throws
				// FormatException to the caller, and null parses as 0. When store is true, only
				// the card's value changes here, and fan and sense reach the device at the next
				// IOAction.
				int nbFound = 0;
				switch ( name )
				{
				case "Voltage":
					nbFound++;
					if ( !query )
					{
						this.voltageAnalogOutputControl.Value = Convert.ToDecimal( value );
						if ( !store ) IOAction( );
					}
					break;
				case "Current":
					nbFound++;
					if ( !query )
					{
						this.currentAnalogOutputControl.Value = Convert.ToDecimal( value );
						if ( !store ) IOAction( );
					}
					break;
				// Fan and Sense treat any non-zero number as on; "0.0" means off and "2" means on.
				case "Fan":
					nbFound++;
					if ( !query )
					{
						this.fan = Convert.ToDecimal( value ) != 0;
						if ( !store ) IOAction( );
					}
					break;
				case "Sense":
					nbFound++;
					if ( !query )
					{
						this.sense = Convert.ToDecimal( value ) != 0;
						if ( !store ) IOAction( );
					}
					break;
				}
				return nbFound;
			}

			/// <summary>
			/// Get a named value.
			/// </summary>
			/// <param name="name">Name of value.</param>
			/// <param name="value">The named value.</param>
			/// <param name="query">Flag if command is only a query.</param>
			/// <returns>Found flag.</returns>
			public override int GetValue( string name, out double value, bool query, bool stored )
			{
				// The value starts as NoValue, so an unknown name or a query returns that marker;
				// fan and sense are reported as 1 or 0.
				value = NoValue;
				int nbFound = 0;
				switch ( name )
				{
				case "Voltage":
					nbFound++;
					if ( !query ) value = (double) this.voltageAnalogOutputControl.Value;
					break;
				case "Current":
					nbFound++;
					if ( !query )
					{
						value = (double) this.currentAnalogOutputControl.Value;
					}
					break;
				case "Fan":
					nbFound++;
					if ( !query ) value = this.fan ? 1 : 0;
					break;
				case "Sense":
					nbFound++;
					if ( !query ) value = this.sense ? 1 : 0;
					break;
				}
				return nbFound;
			}

			/// <summary>
			/// These names match the ones handled by SetEvent, SetValue and GetValue; a new name
			/// has to be added here and in the handler.
			/// </summary>
			public override void RegisterVirtualInterface()
			{
				base.RegisterVirtualInterface();
				this.RegisterVirtualInterfaceName( "PowerOn" );
				this.RegisterVirtualInterfaceName( "PowerOff" );
				this.RegisterVirtualInterfaceName( "Voltage" );
				this.RegisterVirtualInterfaceName( "Current" );
				this.RegisterVirtualInterfaceName( "Fan" );
				this.RegisterVirtualInterfaceName( "Sense" );
			}

			#endregion

			#region Misc care functions

			/// <summary>
			/// Each limit is the smaller of the argument and the constructor cap. With a 20 V cap,
			/// SetLimits(30, …) gives 20 and SetLimits(12, …) gives 12, and a later call with 30
			/// restores 20. This method does not change the controls' values.
			/// </summary>
			public void SetLimits( double voltMax, double currentMax)
			{
				this.voltageAnalogOutputControl.Maximum = Math.Min( this.maxVoltage, (decimal) voltMax);
				this.currentAnalogOutputControl.Maximum = Math.Min( this.maxCurrent, (decimal) currentMax);
			}

			#endregion

			#region Sync handling

			/// <summary>
			/// Passes this card's power flag to each linked card in list order.
			/// </summary>
			private void SyncPowerOn( )
			{
				foreach ( Settings s in this.syncSettings )
				{
					s.SyncPowerOn( this.powerOn );
				}
			}

			/// <summary>
			/// Duplicates are not checked, so a card added twice is updated twice per call. Linking
			/// cards to each other does not loop, because SyncPowerOn(bool) does not walk the
			/// follower's own list.
			/// </summary>
			public void AddToPowerOnSyncList( Settings settings )
			{
				this.syncSettings.Add( settings );
			}

			/// <summary>
			/// Applies a leader's power flag to this follower. It writes the follower's own
			/// setpoints, sense and fan to its channel in IOAction's order and updates its button
			/// and chart. It never calls Enable on its own channel, and its timing relative to the
			/// leader's Enable is set by IOAction.
			/// </summary>
			public void SyncPowerOn( bool value )
			{
				this.powerOn = value;
				double c = (double) this.currentAnalogOutputControl.Value;
				this.powerSupply.SetCurrent( c, this.channel, this.powerOn );
				double v = (double) this.voltageAnalogOutputControl.Value;
				this.powerSupply.SetPower( v, this.channel, this.powerOn );
				this.powerSupply.SetSense( this.sense, this.channel, this.powerOn );
				this.powerSupply.SetFan( this.fan, this.channel, this.powerOn );
				this.powerOnButton.Image = this.powerOn ? Resources.green_on_16 : Resources.red_off_16;
				if ( this.powerOn )
				{
					this.chart.AddSettings( v, c );
				}
				else
				{
					this.chart.AddSettings( 0.0, 0.0 );
				}
			}

			#endregion

			#endregion

			#endregion		// Function

			#region Code-generated

			#region Members

			private LORREVEX.Framework.Visualization.AnalogOutputControl voltageAnalogOutputControl;
			private LORREVEX.Framework.Visualization.AnalogOutputControl currentAnalogOutputControl;
			private LORREVEX.Framework.Controls.LORREVEXButton powerOnButton;
			private LORREVEX.Framework.Controls.LORREVEXButton powerOffButton;
			private System.ComponentModel.IContainer components = null;

			#endregion

			#region Standard Function

			/// <summary>
			/// Clean up any resources being used.
			/// </summary>
			/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
			protected override void Dispose( bool disposing )
			{
				// The components container is disposed only on an explicit Dispose, not from a
				// finalizer, and base.Dispose always runs.
				if ( disposing && ( this.components != null ) )
				{
					this.components.Dispose( );
				}
				base.Dispose( disposing );
			}

			#region Windows Form Designer generated code

			/// <summary>
			/// Required method for Designer support - do not modify
			/// the contents of this method with the code editor.
			/// </summary>
			private void InitializeComponent( )
			{
				System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Settings));
				this.voltageAnalogOutputControl = new LORREVEX.Framework.Visualization.AnalogOutputControl();
				this.currentAnalogOutputControl = new LORREVEX.Framework.Visualization.AnalogOutputControl();
				this.powerOffButton = new LORREVEX.Framework.Controls.LORREVEXButton();
				this.powerOnButton = new LORREVEX.Framework.Controls.LORREVEXButton();
				this.SuspendLayout();
				// 
				// voltageAnalogOutputControl
				// 
				this.voltageAnalogOutputControl.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
				this.voltageAnalogOutputControl.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
				this.voltageAnalogOutputControl.Comment = "Voltage";
				this.voltageAnalogOutputControl.CommentVisible = true;
				this.voltageAnalogOutputControl.DecimalPlaces = (byte)(3);
				this.voltageAnalogOutputControl.DefaultName = "";
				this.voltageAnalogOutputControl.DoubleValue = 0;
				this.voltageAnalogOutputControl.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
				this.voltageAnalogOutputControl.Index = 0;
				this.voltageAnalogOutputControl.IndexVisible = false;
				this.voltageAnalogOutputControl.Location = new System.Drawing.Point(12, 12);
				this.voltageAnalogOutputControl.Maximum = new decimal(new int[] {
            24,
            0,
            0,
            0});
				this.voltageAnalogOutputControl.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
				this.voltageAnalogOutputControl.MinimumSize = new System.Drawing.Size(0, 25);
				this.voltageAnalogOutputControl.Name = "voltageAnalogOutputControl";
				this.voltageAnalogOutputControl.Persistent = false;
				this.voltageAnalogOutputControl.Range = null;
				this.voltageAnalogOutputControl.RangeIndex = 0;
				this.voltageAnalogOutputControl.Ranges = new LORREVEX.Framework.Options.Range[0];
				this.voltageAnalogOutputControl.RangeVisible = false;
				this.voltageAnalogOutputControl.ReadOnly = false;
				this.voltageAnalogOutputControl.SetEvent = null;
				this.voltageAnalogOutputControl.SetString = null;
				this.voltageAnalogOutputControl.SetValue = null;
				this.voltageAnalogOutputControl.Size = new System.Drawing.Size(225, 27);
				this.voltageAnalogOutputControl.StringValue = null;
				this.voltageAnalogOutputControl.TabIndex = 0;
				this.voltageAnalogOutputControl.TestMode = LORREVEX.Framework.Options.TestMode.None;
				this.voltageAnalogOutputControl.UnitPanelWidth = 24;
				this.voltageAnalogOutputControl.UnitVisible = true;
				this.voltageAnalogOutputControl.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
				this.voltageAnalogOutputControl.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
				this.voltageAnalogOutputControl.ValuePanelWidth = 85;
				this.voltageAnalogOutputControl.StateChanged += new LORREVEX.Framework.Visualization.EventHandler(this.VoltageAnalogOutputControlStateChanged);
				// 
				// currentAnalogOutputControl
				// 
				this.currentAnalogOutputControl.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
				this.currentAnalogOutputControl.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
				this.currentAnalogOutputControl.Comment = "Current";
				this.currentAnalogOutputControl.CommentVisible = true;
				this.currentAnalogOutputControl.DecimalPlaces = (byte)(3);
				this.currentAnalogOutputControl.DefaultName = "";
				this.currentAnalogOutputControl.DoubleValue = 0;
				this.currentAnalogOutputControl.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
				this.currentAnalogOutputControl.Index = 0;
				this.currentAnalogOutputControl.IndexVisible = false;
				this.currentAnalogOutputControl.Location = new System.Drawing.Point(243, 12);
				this.currentAnalogOutputControl.Maximum = new decimal(new int[] {
            24,
            0,
            0,
            0});
				this.currentAnalogOutputControl.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
				this.currentAnalogOutputControl.MinimumSize = new System.Drawing.Size(0, 25);
				this.currentAnalogOutputControl.Name = "currentAnalogOutputControl";
				this.currentAnalogOutputControl.Persistent = false;
				this.currentAnalogOutputControl.Range = null;
				this.currentAnalogOutputControl.RangeIndex = 0;
				this.currentAnalogOutputControl.Ranges = new LORREVEX.Framework.Options.Range[0];
				this.currentAnalogOutputControl.RangeVisible = false;
				this.currentAnalogOutputControl.ReadOnly = false;
				this.currentAnalogOutputControl.SetEvent = null;
				this.currentAnalogOutputControl.SetString = null;
				this.currentAnalogOutputControl.SetValue = null;
				this.currentAnalogOutputControl.Size = new System.Drawing.Size(225, 27);
				this.currentAnalogOutputControl.StringValue = null;
				this.currentAnalogOutputControl.TabIndex = 1;
				this.currentAnalogOutputControl.TestMode = LORREVEX.Framework.Options.TestMode.None;
				this.currentAnalogOutputControl.UnitPanelWidth = 24;
				this.currentAnalogOutputControl.UnitVisible = true;
				this.currentAnalogOutputControl.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
				this.currentAnalogOutputControl.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
				this.currentAnalogOutputControl.ValuePanelWidth = 85;
				this.currentAnalogOutputControl.StateChanged += new LORREVEX.Framework.Visualization.EventHandler(this.CurrentAnalogOutputControlStateChanged);
				// 
				// powerOffButton
				// 
				this.powerOffButton.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
				this.powerOffButton.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
				this.powerOffButton.DoubleValue = 0;
				this.powerOffButton.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
				this.powerOffButton.Location = new System.Drawing.Point(243, 45);
				this.powerOffButton.Name = "powerOffButton";
				this.powerOffButton.SetEvent = "";
				this.powerOffButton.SetString = "";
				this.powerOffButton.SetValue = "";
				this.powerOffButton.Size = new System.Drawing.Size(225, 30);
				this.powerOffButton.StringValue = "";
				this.powerOffButton.TabIndex = 3;
				this.powerOffButton.TestMode = LORREVEX.Framework.Options.TestMode.None;
				this.powerOffButton.Text = "Power off";
				this.powerOffButton.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
				this.powerOffButton.UseVisualStyleBackColor = true;
				this.powerOffButton.Click += new System.EventHandler(this.PowerOffButtonClick);
				// 
				// powerOnButton
				// 
				this.powerOnButton.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
				this.powerOnButton.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
				this.powerOnButton.DoubleValue = 0;
				this.powerOnButton.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
				this.powerOnButton.Image = LORREVEX.Properties.Resources.red_off_16;
				this.powerOnButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
				this.powerOnButton.Location = new System.Drawing.Point(12, 45);
				this.powerOnButton.Name = "powerOnButton";
				this.powerOnButton.SetEvent = "";
				this.powerOnButton.SetString = "";
				this.powerOnButton.SetValue = "";
				this.powerOnButton.Size = new System.Drawing.Size(225, 30);
				this.powerOnButton.StringValue = "";
				this.powerOnButton.TabIndex = 2;
				this.powerOnButton.TestMode = LORREVEX.Framework.Options.TestMode.None;
				this.powerOnButton.Text = "Power on";
				this.powerOnButton.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
				this.powerOnButton.UseVisualStyleBackColor = true;
				this.powerOnButton.Click += new System.EventHandler(this.PowerOnButtonClick);
				// 
				// Setting
				// 
				this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
				this.ClientSize = new System.Drawing.Size(482, 83);
				this.Controls.Add(this.powerOffButton);
				this.Controls.Add(this.powerOnButton);
				this.Controls.Add(this.currentAnalogOutputControl);
				this.Controls.Add(this.voltageAnalogOutputControl);
				this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
				this.Name = "Settings";
				this.SizeChanged += new System.EventHandler(this.SettingsSizeChanged);
				this.Shown += new System.EventHandler(this.SettingsShown);
				this.ResumeLayout(false);

			}

			#endregion

			#endregion

			#endregion

		}

		#endregion
}

namespace LORREVEX.Options
{
	using System;
	using System.ComponentModel;
	using LORREVEX.Framework.Options;
	using LORREVEX.Framework;

	/// <summary>
	/// Class with all additional options data for PowerSupply card.
	/// </summary>
	public class PowerSupplyOptionsData : OptionsData
	{
		#region Members

		/// <summary>
		/// The Communication options.
		/// </summary>
		private LineOptions communicationOptions;

		/// <summary>
		/// The Settings options.
		/// </summary>
		private SettingsOptions settingsOptions;

		/// <summary>
		/// The Settings options multi channel.
		/// </summary>
		private SettingsOptions[ ] settingsOptionsMultiChannel;

		/// <summary>
		/// The Measurement options.
		/// </summary>
		private MeasurementOptions measurementOptions;

		/// <summary>
		/// The Measurement options multi channel.
		/// </summary>
		private MeasurementOptions[ ] measurementOptionsMultiChannel;

		/// <summary>
		/// The Voltage options.
		/// </summary>
		private MeterOptions voltageMeterOptions;

		/// <summary>
		/// The Current options.
		/// </summary>
		private MeterOptions currentMeterOptions;
		
		/// <summary>
		/// The VoltageMeter options multi channel.
		/// </summary>
		private MeterOptions[ ] voltageMeterOptionsMultiChannel;
		
		/// <summary>
		/// The CurrentMeter options multi channel.
		/// </summary>
		private MeterOptions[ ] currentMeterOptionsMultiChannel;
		
		/// <summary>
		/// The Chart options.
		/// </summary>
		private ChartOptions chartOptions;
	
		/// <summary>
		/// The Chart options multi channel.
		/// </summary>
		private ChartOptions[ ] chartOptionsMultiChannel;
	
		/// <summary>
		/// The Device type.
		/// </summary>
		private string deviceType;
		
		/// <summary>
		/// The Baudrate.
		/// </summary>
		private String baudrate;
	
		#endregion

		#region Function

		/// <summary>
		/// Instantiated class with all additional PowerSupplyCard options.
		/// </summary>
		public PowerSupplyOptionsData( ) : base()
		{
			this.CommunicationOptions = new LineOptions() { CardName = "Communication", DefaultName = "Communication" };
			this.SettingsOptions = new SettingsOptions();
			this.MeasurementOptions = new MeasurementOptions();
			this.VoltageMeterOptions = new MeterOptions() { CardName = "VoltageAnalogMeter", DefaultName = "VoltageAnalogMeter" };
			this.CurrentMeterOptions = new MeterOptions() { CardName = "CurrentAnalogMeter", DefaultName = "CurrentAnalogMeter" };
			this.ChartOptions = new ChartOptions();
			this.DeviceType = "Toellner 8805 via NI488";
			// All five per-channel arrays get eight fresh entries, so no element is null after
			// construction. Index i is named with i+1; index 0 becomes CardName "Settings Ch1"
			// with DefaultName "Settings1".
			const int MAX_COUNT = 8;
			this.SettingsOptionsMultiChannel = new SettingsOptions[ MAX_COUNT ];
			this.MeasurementOptionsMultiChannel = new MeasurementOptions[ MAX_COUNT ];
			this.VoltageMeterOptionsMultiChannel = new MeterOptions[ MAX_COUNT ];
			this.CurrentMeterOptionsMultiChannel = new MeterOptions[ MAX_COUNT ];
			this.ChartOptionsMultiChannel = new ChartOptions[ MAX_COUNT ];
			for ( int i = 0; i < MAX_COUNT; i++ )
			{
				this.SettingsOptionsMultiChannel[ i ] = new SettingsOptions() { CardName = "Settings Ch" + ( i + 1 ), DefaultName = "Settings" + ( i + 1 ) };
				this.MeasurementOptionsMultiChannel[ i ] = new MeasurementOptions() { CardName = "Measurement Ch" + ( i + 1 ), DefaultName = "Measurement" + ( i + 1 ) };
				this.VoltageMeterOptionsMultiChannel[ i ] = new MeterOptions() { CardName = "VoltageAnalogMeter Ch" + ( i + 1 ), DefaultName = "VoltageAnalogMeter" + ( i + 1 ) };
				this.CurrentMeterOptionsMultiChannel[ i ] = new MeterOptions() { CardName = "CurrentAnalogMeter Ch" + ( i + 1 ), DefaultName = "CurrentAnalogMeter" + ( i + 1 ) };
				this.ChartOptionsMultiChannel[ i ] = new ChartOptions() { CardName = "Chart Ch" + ( i + 1 ), DefaultName = "Chart" + ( i + 1 ) };
			}
			
			this.Baudrate = "115200";
		}								   

		#endregion


		#region Properties

		/// <summary>
		/// Gets or sets the Communication options.
		/// </summary>
		public LineOptions CommunicationOptions {get { return this.communicationOptions; } set { this.communicationOptions = value; }}

		/// <summary>
		/// Gets or sets the SettingsOptions.
		/// </summary>
		public SettingsOptions SettingsOptions {get { return this.settingsOptions; } set { this.settingsOptions = value; }}

		/// <summary>
		/// Gets or sets the Settings options multi channel.
		/// </summary>
		public SettingsOptions[ ] SettingsOptionsMultiChannel {get { return this.settingsOptionsMultiChannel; } set { this.settingsOptionsMultiChannel = value; }}

		/// <summary>
		/// Gets or sets the MeasurementOptions.
		/// </summary>
		public MeasurementOptions MeasurementOptions {get { return this.measurementOptions; } set { this.measurementOptions = value; }}

		/// <summary>
		/// Gets or sets the Measurement options mulit channel.
		/// </summary>
		public MeasurementOptions[ ] MeasurementOptionsMultiChannel {get { return this.measurementOptionsMultiChannel; } set { this.measurementOptionsMultiChannel = value; }}

		/// <summary>
		/// Gets or sets the Voltage options.
		/// </summary>
		public MeterOptions VoltageMeterOptions {get { return this.voltageMeterOptions; } set { this.voltageMeterOptions = value; }}

		/// <summary>
		/// Gets or sets the Current options.
		/// </summary>
		public MeterOptions CurrentMeterOptions {get { return this.currentMeterOptions; } set { this.currentMeterOptions = value; }}

		/// <summary>
		/// Gets or sets the VoltageMeter options multi channel.
		/// </summary>
		public MeterOptions[ ] VoltageMeterOptionsMultiChannel {get { return this.voltageMeterOptionsMultiChannel; } set { this.voltageMeterOptionsMultiChannel = value; }}

		/// <summary>
		/// Gets or sets the CurrentMeter options multi channel.
		/// </summary>
		public MeterOptions[ ] CurrentMeterOptionsMultiChannel {get { return this.currentMeterOptionsMultiChannel; } set { this.currentMeterOptionsMultiChannel = value; }}

		/// <summary>
		/// Gets or sets the Chart options.
		/// </summary>
		public ChartOptions ChartOptions {get { return this.chartOptions; } set { this.chartOptions = value; }}

		/// <summary>
		/// Gets or sets the Chart options multi channel.
		/// </summary>
		public ChartOptions[ ] ChartOptionsMultiChannel {get { return this.chartOptionsMultiChannel; } set { this.chartOptionsMultiChannel = value; }}

		/// <summary>
		/// Gets or sets the PowerSupply device.
		/// </summary>
		public string DeviceType { get { return this.deviceType; } set { this.deviceType = value; } }
		
		/// <summary>
		/// Gets or sets the PowerSupply baudrate.
		/// </summary>
		public String Baudrate { get { return this.baudrate; } set { this.baudrate = value; } }
		#endregion
	}
}

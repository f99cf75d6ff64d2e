using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LORREVEX.Forms
{
	/// <summary>
	/// Interaction description for AnalogMeter.
	/// </summary>
	public class AnalogMeter : LORREVEX.Framework.Forms.Card
	{
		/// <summary>
		/// The analogDisplay.
		/// </summary>
		private LORREVEX.Framework.Visualization.AnalogDisplay analogDisplay;

		/// <summary>
		/// The analogDisplaySmall.
		/// </summary>
		private LORREVEX.Framework.Visualization.AnalogDisplay analogDisplaySmall;

		/// <summary>
		/// The valueTextBox.
		/// </summary>
		private LORREVEX.Framework.Controls.LORREVEXTextBox valueTextBox;

		#region Operation

		/// <summary>
		/// Standard constructor.
		/// </summary>
		public AnalogMeter()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="logger">The logger.</param>
		/// <param name="trace">The trace.</param>
		/// <param name="title">The form's caption.</param>
		/// <param name="instance">An instance of the form.</param>
		/// <param name="cardParameter">The card parameter.</param>
		public AnalogMeter(LORREVEX.Framework.Logger.Logger logger, LORREVEX.Framework.Forms.Trace trace, string title, int instance, LORREVEX.Framework.Options.CardParameter cardParameter) : base(logger, trace, title, instance, cardParameter)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Set the card caption.
		/// </summary>
		/// <param name="caption">The caption.</param>
		public void SetCaption(string caption)
		{
			analogDisplay.Title = caption;
			analogDisplaySmall.Title = caption;
		}

		/// <summary>
		/// Set the meter ticks.
		/// </summary>
		/// <param name="value">The meter ticks.</param>
		public void SetScaleTicks(int value)
		{
			analogDisplay.MainTicks = value;
			analogDisplay.ScaleTicks = value;
			// The small dial gets half the ticks, using integer division: 10 gives 5 and 5 gives
			// 2. A value below 2 gives 0 ticks on the small dial.
			analogDisplaySmall.MainTicks = value/2;
			analogDisplaySmall.ScaleTicks = value/2;
		}

		/// <summary>
		/// Set the analog meter value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="scaleMaximum">The maximum scale of the meter.</param>
		/// <param name="scaleMinimum">The minimum scale of the meter.</param>
		/// <param name="unit">The unit of the meter value (e.g. mV).</param>
		/// <param name="scaleFormatNormal">The normal format of the value (scale of the meter).</param>
		/// <param name="scaleFormatSmall">The small format of the value (scale of the meter).</param>
		/// <param name="displayAcceleration">The acceleration factor of the meter.</param>
		/// <param name="format">The value format (scale of the edit value).</param>
		public void SetValue(double value, double scaleMaximum, double scaleMinimum, string unit, string scaleFormatNormal, string scaleFormatSmall, double displayAcceleration, string format)
		{
			// SetScale must run first because the clamping below reads the scale limits that
			// SetScale has just set.
			SetScale(scaleMaximum, scaleMinimum, unit, scaleFormatNormal, scaleFormatSmall);
			// The pointer is pinned to the scale ends. With a scale of 0..1000, a value of 1250
			// draws at 1000 and -20 draws at 0.
			analogDisplay.SetValue(Math.Max(analogDisplay.ScaleMinimum, Math.Min(analogDisplay.ScaleMaximum, value)), displayAcceleration);
			// This is clamped against the large dial's limits. SetScale copied the same limits to
			// both dials, so they match.
			analogDisplaySmall.SetValue(Math.Max(analogDisplay.ScaleMinimum, Math.Min(analogDisplay.ScaleMaximum, value)), displayAcceleration);

			// Only the large dial's ShowOverUnderflow flag decides the text. The small dial's flag
			// is not read here.
			if(analogDisplay.ShowOverUnderflow)
			{
				// This tests the raw, unclamped value against the given limits. A value equal to a
				// limit still counts as in range and is shown as a number.
				if(value > scaleMaximum)
				{
					valueTextBox.Text = "overflow";
					valueTextBox.ForeColor = Color.Red;
				}
				else if(value < scaleMinimum)
				{
					valueTextBox.Text = "underflow";
					valueTextBox.ForeColor = Color.Red;
				}
				else
				{
					// The unit comes back from the dial, and SetScale has just set it to the unit
					// argument.
					valueTextBox.Text = value.ToString(format) + " " + analogDisplay.Unit;
					valueTextBox.ForeColor = Color.Black;
				}
			}
			else
			{
				valueTextBox.Text = value.ToString(format) + " " + analogDisplay.Unit;
				valueTextBox.ForeColor = Color.Black;
			}
		}

		#endregion

		#region Private control events

		/// <summary>
		/// Resize event handler. Called by AnalogMeter when the AnalogMeter is resized.
		/// </summary>
		/// <param name="sender">The meter control which was resized.</param>
		/// <param name="e">Event arguments.</param>
		private void AnalogMeterResize(object sender, EventArgs e)
		{
			// This is the width-to-height ratio of the large dial. At 242x198 it is about 1.22,
			// which gives the 240 degree arc. At 300x150 it is 2.0, which gives the 90 degree arc.
			// The division is in double, so a zero height gives Infinity or NaN instead of an
			// exception.
			double aspectRatio = (Convert.ToDouble(analogDisplay.ClientRectangle.Width) / Convert.ToDouble(analogDisplay.ClientRectangle.Height));

			// Both dials take their arc from the large dial's shape so they stay alike.
			analogDisplay.ScaleAngle = (aspectRatio > 1.5) ? 90 : 240;
			analogDisplaySmall.ScaleAngle = (aspectRatio > 1.5) ? 90 : 240;

			// Small mode.
			if(ClientRectangle.Width < 300)
			{
				// This handler is wired to the large dial's Resize event. That dial is anchored on
				// all sides, so it fires when the card resizes. The switch uses the card's client
				// width: below 300 pixels only the small dial is shown.
				analogDisplay.Visible = false;
				analogDisplaySmall.Visible = true;
			}
			// Normal mode.
			else
			{
				analogDisplay.Visible = true;
				analogDisplaySmall.Visible = false;
			}
		}

		#endregion

		#region Private

		/// <summary>
		/// Adapt the meter to normal of small mode.
		/// </summary>
		/// <param name="scaleMaximum">The maximum scale of the meter.</param>
		/// <param name="scaleMinimum">The minimum scale of the meter.</param>
		/// <param name="unit">The unit of the meter value (e.g. mV).</param>
		/// <param name="scaleFormatNormal">The normal format of the value (scale of the meter).</param>
		/// <param name="scaleFormatSmall">The small format of the value (scale of the meter).</param>
		private void SetScale(double scaleMaximum, double scaleMinimum, string unit, string scaleFormatNormal, string scaleFormatSmall)
		{
			analogDisplay.ScaleMaximum = scaleMaximum;
			analogDisplay.ScaleMinimum = scaleMinimum;
			analogDisplay.ScaleFormat = scaleFormatNormal;
			analogDisplay.Unit = unit;

			// The small dial copies its limits and unit from the large one. Only its scale format
			// is separate.
			analogDisplaySmall.ScaleMinimum = analogDisplay.ScaleMinimum;
			analogDisplaySmall.ScaleMaximum = analogDisplay.ScaleMaximum;
			analogDisplaySmall.Unit = analogDisplay.Unit;
			analogDisplaySmall.ScaleFormat = scaleFormatSmall;
		}

		#endregion

		#region Generated Code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.analogDisplaySmall = new LORREVEX.Framework.Visualization.AnalogDisplay();
			this.analogDisplay = new LORREVEX.Framework.Visualization.AnalogDisplay();
			this.valueTextBox = new LORREVEX.Framework.Controls.LORREVEXTextBox();
			this.SuspendLayout();
			// 
			// analogDisplaySmall
			// 
			this.analogDisplaySmall.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.analogDisplaySmall.BackColor = System.Drawing.Color.White;
			this.analogDisplaySmall.BoxColor = System.Drawing.Color.Black;
			this.analogDisplaySmall.BoxWidth = 1;
			this.analogDisplaySmall.CenterSize = 5;
			this.analogDisplaySmall.ForeColor = System.Drawing.Color.Black;
			this.analogDisplaySmall.InnerPointerSpace = 5;
			this.analogDisplaySmall.Location = new System.Drawing.Point(4, 4);
			this.analogDisplaySmall.MainTicks = 10;
			this.analogDisplaySmall.MainTicksColor = System.Drawing.Color.Black;
			this.analogDisplaySmall.MainTicksInnerLength = 8;
			this.analogDisplaySmall.MainTicksOuterLength = 8;
			this.analogDisplaySmall.MainTicksWidth = 2;
			this.analogDisplaySmall.MinorTicks = 40;
			this.analogDisplaySmall.MinorTicksColor = System.Drawing.Color.DimGray;
			this.analogDisplaySmall.MinorTicksInnerLength = 5;
			this.analogDisplaySmall.MinorTicksOuterLength = 5;
			this.analogDisplaySmall.MinorTicksWidth = 1;
			this.analogDisplaySmall.Name = "analogDisplaySmall";
			this.analogDisplaySmall.OuterPointerSpace = 5;
			this.analogDisplaySmall.PointerColor = System.Drawing.Color.Red;
			this.analogDisplaySmall.PointerWidth = 5;
			this.analogDisplaySmall.ScaleAngle = 240;
			this.analogDisplaySmall.ScaleBorderX = 30;
			this.analogDisplaySmall.ScaleBorderY = 30;
			this.analogDisplaySmall.ScaleColor = System.Drawing.Color.DimGray;
			this.analogDisplaySmall.ScaleFactor = 1;
			this.analogDisplaySmall.ScaleFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
			this.analogDisplaySmall.ScaleFontColor = System.Drawing.Color.Black;
			this.analogDisplaySmall.ScaleFormat = "0";
			this.analogDisplaySmall.ScaleMaximum = 1000;
			this.analogDisplaySmall.ScaleMinimum = 0;
			this.analogDisplaySmall.ScaleStringDistance = 20;
			this.analogDisplaySmall.ScaleTicks = 5;
			this.analogDisplaySmall.ScaleWidth = 2;
			this.analogDisplaySmall.ShowOverUnderflow = true;
			this.analogDisplaySmall.Size = new System.Drawing.Size(242, 200);
			this.analogDisplaySmall.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			this.analogDisplaySmall.TabIndex = 6;
			this.analogDisplaySmall.Title = "Channel 0";
			this.analogDisplaySmall.TitleFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
			this.analogDisplaySmall.TitleFontColor = System.Drawing.Color.Blue;
			this.analogDisplaySmall.Unit = "mV";
			this.analogDisplaySmall.Value = 0;
			// 
			// analogDisplay
			// 
			this.analogDisplay.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.analogDisplay.BackColor = System.Drawing.Color.White;
			this.analogDisplay.BoxColor = System.Drawing.Color.Black;
			this.analogDisplay.BoxWidth = 1;
			this.analogDisplay.CenterSize = 5;
			this.analogDisplay.ForeColor = System.Drawing.Color.Black;
			this.analogDisplay.InnerPointerSpace = 5;
			this.analogDisplay.Location = new System.Drawing.Point(4, 4);
			this.analogDisplay.MainTicks = 20;
			this.analogDisplay.MainTicksColor = System.Drawing.Color.Black;
			this.analogDisplay.MainTicksInnerLength = 8;
			this.analogDisplay.MainTicksOuterLength = 8;
			this.analogDisplay.MainTicksWidth = 2;
			this.analogDisplay.MinorTicks = 100;
			this.analogDisplay.MinorTicksColor = System.Drawing.Color.DimGray;
			this.analogDisplay.MinorTicksInnerLength = 5;
			this.analogDisplay.MinorTicksOuterLength = 5;
			this.analogDisplay.MinorTicksWidth = 1;
			this.analogDisplay.Name = "analogDisplay";
			this.analogDisplay.OuterPointerSpace = 5;
			this.analogDisplay.PointerColor = System.Drawing.Color.Red;
			this.analogDisplay.PointerWidth = 5;
			this.analogDisplay.ScaleAngle = 240;
			this.analogDisplay.ScaleBorderX = 45;
			this.analogDisplay.ScaleBorderY = 40;
			this.analogDisplay.ScaleColor = System.Drawing.Color.DimGray;
			this.analogDisplay.ScaleFactor = 1;
			this.analogDisplay.ScaleFont = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
			this.analogDisplay.ScaleFontColor = System.Drawing.Color.Black;
			this.analogDisplay.ScaleFormat = "0";
			this.analogDisplay.ScaleMaximum = 1000;
			this.analogDisplay.ScaleMinimum = 0;
			this.analogDisplay.ScaleStringDistance = 27;
			this.analogDisplay.ScaleTicks = 10;
			this.analogDisplay.ScaleWidth = 2;
			this.analogDisplay.ShowOverUnderflow = true;
			this.analogDisplay.Size = new System.Drawing.Size(242, 198);
			this.analogDisplay.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			this.analogDisplay.TabIndex = 2;
			this.analogDisplay.Title = "Channel 0";
			this.analogDisplay.TitleFont = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
			this.analogDisplay.TitleFontColor = System.Drawing.Color.Blue;
			this.analogDisplay.Unit = "mV";
			this.analogDisplay.Value = 0;
			this.analogDisplay.Resize += new System.EventHandler(this.AnalogMeterResize);
			// 
			// valueTextBox
			// 
			this.valueTextBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
			this.valueTextBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.valueTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.valueTextBox.BackColor = System.Drawing.Color.White;
			this.valueTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.valueTextBox.DoubleValue = 0;
			this.valueTextBox.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
			this.valueTextBox.ForeColor = System.Drawing.Color.Black;
			this.valueTextBox.Location = new System.Drawing.Point(4, 208);
			this.valueTextBox.Name = "valueTextBox";
			this.valueTextBox.Persistent = false;
			this.valueTextBox.ReadOnly = true;
			this.valueTextBox.SetEvent = null;
			this.valueTextBox.SetString = null;
			this.valueTextBox.SetValue = null;
			this.valueTextBox.Size = new System.Drawing.Size(242, 26);
			this.valueTextBox.StringValue = "0.000";
			this.valueTextBox.TabIndex = 7;
			this.valueTextBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
			this.valueTextBox.Text = "0.000";
			this.valueTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.valueTextBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			// 
			// AnalogMeter
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(250, 237);
			this.Controls.Add(this.analogDisplaySmall);
			this.Controls.Add(this.analogDisplay);
			this.Controls.Add(this.valueTextBox);
			this.Name = "AnalogMeter";
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}

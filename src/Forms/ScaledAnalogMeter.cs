/*
 * Shows a measured value on an analog meter whose full scale comes from fourteen decade ranges, 1
 * m up to 10 G, held as the first fourteen context menu entries. The selected range index i gives
 * a full-scale factor of 10^(i-3). SetValue turns that factor into an SI prefix, a display
 * multiplier and the meter's bounds before passing them to the base meter. The range comes from a
 * menu click, from the ScaleFactorIndex virtual interface, or from the value's magnitude on each
 * update when Auto is checked. The chosen index and the Auto flag are written back to
 * MeterOptions.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Drawing;

using LORREVEX.Framework.Forms;
using LORREVEX.Framework.Options;
using LORREVEX.Framework.Logger;
using LORREVEX.Options;

#endregion

namespace LORREVEX.Forms
{
	public class ScaledAnalogMeter : LORREVEX.Forms.AnalogMeter
	{
		private ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem x001ToolStripMenuItem;
		private ToolStripMenuItem x01ToolStripMenuItem;
		private ToolStripMenuItem x1ToolStripMenuItem;
		private ToolStripMenuItem toolStripMenuItem3;
		private ToolStripMenuItem toolStripMenuItem4;
		private ToolStripMenuItem toolStripMenuItem5;
		private ToolStripMenuItem toolStripMenuItem6;
		private ToolStripMenuItem toolStripMenuItem7;
		private ToolStripMenuItem toolStripMenuItem9;
		private ToolStripMenuItem toolStripMenuItem10;
		private ToolStripMenuItem toolStripMenuItem8;
		private ToolStripMenuItem toolStripMenuItem11;
		/// <summary>
		/// Full scale of the selected range, 10^(index-3); index 3 gives 1.
		/// </summary>
		private double factor = 1.0;
		private string currentUnit = string.Empty;
		/// <summary>
		/// Index of the selected range; -1 means none yet, so the first SetScaleFactor call always
		/// applies.
		/// </summary>
		private int scaleFactor = -1;
		private System.ComponentModel.IContainer components = null;
		private ToolStripSeparator toolStripMenuItem1;
		private ToolStripMenuItem autoToolStripMenuItem;
		private ToolStripMenuItem gToolStripMenuItem;
		private ToolStripMenuItem gToolStripMenuItem1;
		private readonly MeterOptions meterOptions;
		/// <summary>
		/// Last raw value, unit and polarity passed to SetValue, kept so a range change can redraw
		/// the meter without a new reading.
		/// </summary>
		private double currentValue;
		private bool currentUnipolar;

		#region Constructors

		public ScaledAnalogMeter(Logger logger, Trace trace, MeterOptions meterOptions, string title)
			: base(logger, trace, title, -1, meterOptions)
		{
			this.meterOptions = meterOptions;
			// The menu items must exist before the stored range and Auto flag are applied to them.
			this.InitializeComponent();
			this.SetScaleFactor(meterOptions.Factor);
			this.autoToolStripMenuItem.Checked = meterOptions.Auto;
		}

		#endregion

		#region ManagedCardBase implementation

        public void SetAutoScale(bool value)
        {
            this.autoToolStripMenuItem.Checked = value;
            this.meterOptions.Auto = value;
        }

		/// <summary>
		/// Checks only the menu item at index value, recomputes factor and saves the index; index 5
		/// gives factor 100 and index 0 gives 0.001. Only items 0 to 13 are ranges, and item 14 is
		/// the separator, so the loop stops at 14.
		/// </summary>
		public void SetScaleFactor(int value)
		{
            if (this.scaleFactor == value) return;
            
			this.scaleFactor = value;
			for (int i = 0; i < 14; ++i)
			{
                ((ToolStripMenuItem)this.contextMenuStrip.Items[i]).Checked = false;
			}
            ToolStripMenuItem item = (ToolStripMenuItem)this.contextMenuStrip.Items[value];
			item.Checked = true;
			this.factor = Math.Pow(10, (value - 3));
			this.meterOptions.Factor = value;
		}

		/// <summary>
		/// Returns the multiplier that brings a value into the selected range's prefix, and
		/// prepends that prefix to unit. Hz and Ohm hide the three sub-unity ranges and fall back
		/// to index 3 if one of them was selected. For example, factor 10000 with "Hz" gives
		/// multiplier 0.001 and "kHz", so 2500 Hz shows as 2.5 on a 10 kHz scale. Below factor 1,
		/// other units get "m" and multiplier 1000.
		/// </summary>
		private double AdjustUnit(ref string unit)
		{
			bool hzOrOhm = (unit == "Hz" || unit == "Ohm");
			if (hzOrOhm)
			{
				this.x1ToolStripMenuItem.Visible = false;
				this.x01ToolStripMenuItem.Visible = false;
				this.x001ToolStripMenuItem.Visible = false;
				if (this.x1ToolStripMenuItem.Checked || this.x01ToolStripMenuItem.Checked || this.x001ToolStripMenuItem.Checked)
				{
					this.SetScaleFactor(3);
				}
			}
			else
			{
				this.x1ToolStripMenuItem.Visible = true;
				this.x01ToolStripMenuItem.Visible = true;
				this.x001ToolStripMenuItem.Visible = true;
			}
			double multiplier = 1.0;
            if (this.factor < 1.0)
            {
                if (!hzOrOhm)
                {
                    multiplier = 1000;
                    unit = "m" + unit;
                }
            }
            else if (this.factor >= 1e+9)
            {
                multiplier = 1e-9;
                unit = "G" + unit;
            }
            else if (this.factor >= 1e+6)
			{
				multiplier = 1e-6;
				unit = "M" + unit;
			}
			else if (this.factor >= 1000)
			{
				multiplier = 1.0e-3;
				unit = "k" + unit;
			}
			return multiplier;
		}

		/// <summary>
		/// When Auto is on, picks the smallest range whose full scale is strictly above |value|,
		/// falling back to index 13. Hz and Ohm start the search at index 3, so they never get a
		/// milli range. For example, 250 Hz fails 1, 10 and 100 and stops at index 6 (1 k). A
		/// reading of 0.004 V stops at index 1 and shows as 4 mV on a 10 mV scale.
		/// </summary>
		public void SetValue(double value, string unit, bool unipolarToSet)
		{
            if (this.autoToolStripMenuItem.Checked)
            {
                if (unit == "Hz" || unit == "Ohm")
                {
                    double limitToReach = 1;
                    bool limitFound = false;
                    for (int index = 3; index < 14; ++index)
                    {
                        if (Math.Abs(value) < limitToReach)
                        {
                            limitFound = true;
                            this.SetScaleFactor(index);
                            break;
                        }
                        limitToReach *= 10.0;
                    }
                    if (!limitFound)
                    {
                        this.SetScaleFactor(13);
                    }
                }
                else
                {
                    double limitToReach = 0.001;
                    bool limitFound = false;
                    for (int index = 0; index < 14; ++index)
                    {
                        if (Math.Abs(value) < limitToReach)
                        {
                            limitFound = true;
                            this.SetScaleFactor(index);
                            break;
                        }
                        limitToReach *= 10.0;
                    }
                    if (!limitFound)
                    {
                        this.SetScaleFactor(13);
                    }
                }
            }

			this.currentValue = value;
			// On a unit change, the old unit is removed from each range label and the new one
			// appended, so "1 k" becomes "1 kHz". currentUnit keeps the unit without a prefix.
			if (this.currentUnit != unit)
			{
				for (int i = 0; i < 14; ++i)
				{
					if (this.currentUnit != string.Empty)
					{
						this.contextMenuStrip.Items[i].Text = this.contextMenuStrip.Items[i].Text.Replace(this.currentUnit, null);
					}
					this.contextMenuStrip.Items[i].Text += unit;
				}
				this.currentUnit = unit;
			}

			this.currentUnipolar = unipolarToSet;
			// The base meter gets the scaled value and a maximum of factor times multiplier. The
			// minimum is zero for unipolar values and the negated maximum otherwise.
			double multiplier = this.AdjustUnit(ref unit);
            this.SetValue(value * multiplier, this.factor * multiplier, this.currentUnipolar ? 0 : -this.factor * multiplier, unit, "0.0", "0.0", 7.5, "0.0000");
		}

		#endregion

		#region Virtual implementation

		/// <summary>
		/// A manual range choice turns Auto off, stores the clicked item's position as the factor
		/// index and redraws with the last value.
		/// </summary>
		private void ToolStripMenuItemClick(object sender, EventArgs e)
		{
			this.autoToolStripMenuItem.Checked = false;
			this.meterOptions.Auto = false;

            for (int i = 0; i < 14; ++i)
            {
                if (this.contextMenuStrip.Items[i] == sender)
                {
                    this.meterOptions.Factor = i;
                }
            }

            this.SetScaleFactor(this.meterOptions.Factor);
			this.SetValue(this.currentValue, this.currentUnit, this.currentUnipolar);
		}

		/// <summary>
		/// CheckOnClick has already toggled the item when Click runs, so the option takes its new
		/// state.
		/// </summary>
		private void AutoToolStripMenuItemClick(object sender, EventArgs e)
		{
			this.meterOptions.Auto = this.autoToolStripMenuItem.Checked;
		}

		/// <summary>
		/// Handles the ScaleFactorIndex name. A set (query false) disables Auto, parses value as an
		/// integer index, applies it and redraws; a query changes nothing. Returns 1 if the name
		/// matched and 0 otherwise. A non-numeric value makes Convert.ToInt32 throw.
		/// </summary>
		public override int SetValue(string name, string value, bool query, bool store)
		{
			int nbFound = 0;

			switch (name)
			{
				case "ScaleFactorIndex":
					nbFound++;
					if (!query)
					{
						this.autoToolStripMenuItem.Checked = false;
                        this.meterOptions.Auto = false;
                        this.meterOptions.Factor = Convert.ToInt32(value);
                        this.SetScaleFactor(this.meterOptions.Factor);
						this.SetValue(this.currentValue, this.currentUnit, this.currentUnipolar);
					}
					break;
			}

			return (nbFound);
		}

		public override void RegisterVirtualInterface()
		{
			base.RegisterVirtualInterface();
			this.RegisterVirtualInterfaceName("ScaleFactorIndex");
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// This method is used by the forms designer to
		/// create the layout of the form.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScaledAnalogMeter));
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.x001ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.x01ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.x1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
            this.gToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.autoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.x001ToolStripMenuItem,
            this.x01ToolStripMenuItem,
            this.x1ToolStripMenuItem,
            this.toolStripMenuItem3,
            this.toolStripMenuItem4,
            this.toolStripMenuItem6,
            this.toolStripMenuItem5,
            this.toolStripMenuItem7,
            this.toolStripMenuItem9,
            this.toolStripMenuItem10,
            this.toolStripMenuItem8,
            this.toolStripMenuItem11,
            this.gToolStripMenuItem,
            this.gToolStripMenuItem1,
            this.toolStripMenuItem1,
            this.autoToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(107, 340);
            // 
            // x001ToolStripMenuItem
            // 
            this.x001ToolStripMenuItem.Name = "x001ToolStripMenuItem";
            this.x001ToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.x001ToolStripMenuItem.Tag = "0.0";
            this.x001ToolStripMenuItem.Text = "1 m";
            this.x001ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItemClick);
            // 
            // x01ToolStripMenuItem
            // 
            this.x01ToolStripMenuItem.Name = "x01ToolStripMenuItem";
            this.x01ToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.x01ToolStripMenuItem.Tag = "0.0";
            this.x01ToolStripMenuItem.Text = "10 m";
            this.x01ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItemClick);
            // 
            // x1ToolStripMenuItem
            // 
            this.x1ToolStripMenuItem.Name = "x1ToolStripMenuItem";
            this.x1ToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.x1ToolStripMenuItem.Tag = "0.0";
            this.x1ToolStripMenuItem.Text = "100 m";
            this.x1ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItemClick);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(106, 22);
            this.toolStripMenuItem3.Tag = "0.0";
            this.toolStripMenuItem3.Text = "1";
            this.toolStripMenuItem3.Click += new System.EventHandler(this.ToolStripMenuItemClick);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(106, 22);
            this.toolStripMenuItem4.Tag = "0.0";
            this.toolStripMenuItem4.Text = "10";
            this.toolStripMenuItem4.Click += new System.EventHandler(this.ToolStripMenuItemClick);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(106, 22);
            this.toolStripMenuItem6.Tag = "0.0";
            this.toolStripMenuItem6.Text = "100";
            this.toolStripMenuItem6.Click += new System.EventHandler(this.ToolStripMenuItemClick);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(106, 22);
            this.toolStripMenuItem5.Tag = "0.0";
            this.toolStripMenuItem5.Text = "1 k";
            this.toolStripMenuItem5.Visible = false;
            this.toolStripMenuItem5.Click += new System.EventHandler(this.ToolStripMenuItemClick);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(106, 22);
            this.toolStripMenuItem7.Tag = "0.0";
            this.toolStripMenuItem7.Text = "10 k";
            this.toolStripMenuItem7.Visible = false;
            this.toolStripMenuItem7.Click += new System.EventHandler(this.ToolStripMenuItemClick);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(106, 22);
            this.toolStripMenuItem9.Tag = "0.0";
            this.toolStripMenuItem9.Text = "100 k";
            this.toolStripMenuItem9.Visible = false;
            this.toolStripMenuItem9.Click += new System.EventHandler(this.ToolStripMenuItemClick);
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            this.toolStripMenuItem10.Size = new System.Drawing.Size(106, 22);
            this.toolStripMenuItem10.Tag = "0.0";
            this.toolStripMenuItem10.Text = "1 M";
            this.toolStripMenuItem10.Visible = false;
            this.toolStripMenuItem10.Click += new System.EventHandler(this.ToolStripMenuItemClick);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(106, 22);
            this.toolStripMenuItem8.Tag = "0.0";
            this.toolStripMenuItem8.Text = "10 M";
            this.toolStripMenuItem8.Visible = false;
            this.toolStripMenuItem8.Click += new System.EventHandler(this.ToolStripMenuItemClick);
            // 
            // toolStripMenuItem11
            // 
            this.toolStripMenuItem11.Name = "toolStripMenuItem11";
            this.toolStripMenuItem11.Size = new System.Drawing.Size(106, 22);
            this.toolStripMenuItem11.Tag = "0.0";
            this.toolStripMenuItem11.Text = "100 M";
            this.toolStripMenuItem11.Visible = false;
            this.toolStripMenuItem11.Click += new System.EventHandler(this.ToolStripMenuItemClick);
            // 
            // gToolStripMenuItem
            // 
            this.gToolStripMenuItem.Name = "gToolStripMenuItem";
            this.gToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.gToolStripMenuItem.Text = "1 G";
            this.gToolStripMenuItem.Visible = false;
            this.gToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItemClick);
            // 
            // gToolStripMenuItem1
            // 
            this.gToolStripMenuItem1.Name = "gToolStripMenuItem1";
            this.gToolStripMenuItem1.Size = new System.Drawing.Size(106, 22);
            this.gToolStripMenuItem1.Text = "10 G";
            this.gToolStripMenuItem1.Visible = false;
            this.gToolStripMenuItem1.Click += new System.EventHandler(this.ToolStripMenuItemClick);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(103, 6);
            // 
            // autoToolStripMenuItem
            // 
            this.autoToolStripMenuItem.CheckOnClick = true;
            this.autoToolStripMenuItem.Name = "autoToolStripMenuItem";
            this.autoToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.autoToolStripMenuItem.Text = "Auto";
            this.autoToolStripMenuItem.Click += new System.EventHandler(this.AutoToolStripMenuItemClick);
            // 
            // ScaledAnalogMeter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(250, 237);
            this.ContextMenuStrip = this.contextMenuStrip;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ScaledAnalogMeter";
            this.ShowIcon = true;
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
	}
}

/*
 * Builds a Windows Forms options page for power supply settings and adapts it to the selected
 * device. InitializeComponent creates check boxes for sense, fan and reset behaviour, voltage and
 * current limit boxes for four channels, a parallel device count, and settings and measurement
 * name boxes in both shared and per-channel form. Each input's Tag text pairs a control property
 * with a SettingsOptions member, such as Value:SettingsOptions.Channel0Current. After
 * construction, SetNumberChannels takes a device type name and hides the channel rows, name boxes
 * and device count that this type does not use.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using LORREVEX.Options;
using LORREVEX.Framework.Data;
using LORREVEX.Framework.Utility;
using LORREVEX.Framework.Options;
using LORREVEX.Framework.Network;
using LORREVEX.Framework.Controls;
using Ivi.Visa.Interop;
using FastReport.Export;


namespace LORREVEX.Options
{
    /// <summary>
    /// Options control with the power supply settings
    /// </summary>
    public class SettingsOptionsControl : LORREVEX.Framework.Options.OptionsControl
    {
        private LORREVEX.Framework.Controls.LORREVEXCheckBox senseCheckBox;
        private LORREVEX.Framework.Controls.LORREVEXCheckBox fanCheckBox;
        private LORREVEX.Framework.Controls.LORREVEXCheckBox resetCheckBox;
        private LORREVEX.Framework.Controls.LORREVEXCheckBox autoResetOnEndCheckBox;
        private Label label1;
        private Label label3;
        /// <summary>
        /// The limit boxes for every channel allow 0 to 1000 with three decimals: Maximum is set to
        /// 1000, and Minimum keeps the NumericUpDown default of 0.
        /// </summary>
        private NumericUpDown channel0CurrentNumericUpDown;
        private Label label2;
        private NumericUpDown channel0VoltageNumericUpDown;
        private Label channel0LimitsLabel;
        private NumericUpDown channel1CurrentNumericUpDown;
        private NumericUpDown channel1VoltageNumericUpDown;
        private Label channel1LimitsLabel;
        private NumericUpDown channel2CurrentNumericUpDown;
        private NumericUpDown channel2VoltageNumericUpDown;
        private Label channel2LimitsLabel;
        private NumericUpDown channel3CurrentNumericUpDown;
        private NumericUpDown channel3VoltageNumericUpDown;
        private Label channel3LimitsLabel;
        private Label numberParallelDevicesLabel;
        /// <summary>
        /// Accepts 1 to 30 and starts at 1. SetNumberChannels shows it and its label only for
        /// LambdaviaRS232.
        /// </summary>
        private NumericUpDown numberParallelDevicesNumericUpDown;
        private TextBox settingsName0TextBox;
        private Label settingsNameLabel;
        private TextBox settingsName1TextBox;
        private TextBox settingsName2TextBox;
        private TextBox settingsName3TextBox;
        /// <summary>
        /// Placed at (261,164), one pixel from settingsName0TextBox at (261,165), so the two
        /// overlap. SetNumberChannels keeps exactly one of them visible, because channel 0 is
        /// visible in every branch.
        /// </summary>
        private TextBox settingsNameTextBox;
        /// <summary>
        /// Overlaps measurementName0TextBox in the same way, one pixel apart, and is likewise shown
        /// only when that box is hidden.
        /// </summary>
        private TextBox measurementNameTextBox;
        private TextBox measurementName3TextBox;
        private TextBox measurementName2TextBox;
        private TextBox measurementName1TextBox;
        private Label measurementNameLabel;
        private TextBox measurementName0TextBox;

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>        
        protected override void Dispose(bool disposing)
        {
            // components starts as null and InitializeComponent never assigns it, so this guard
            // skips the call. base.Dispose still runs for the control itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize
        /// </summary>
        private void InitializeComponent()
        {
            this.senseCheckBox = new LORREVEX.Framework.Controls.LORREVEXCheckBox();
            this.fanCheckBox = new LORREVEX.Framework.Controls.LORREVEXCheckBox();
            this.resetCheckBox = new LORREVEX.Framework.Controls.LORREVEXCheckBox();
            this.autoResetOnEndCheckBox = new LORREVEX.Framework.Controls.LORREVEXCheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.channel0CurrentNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.channel0VoltageNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.channel0LimitsLabel = new System.Windows.Forms.Label();
            this.channel1CurrentNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.channel1VoltageNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.channel1LimitsLabel = new System.Windows.Forms.Label();
            this.channel2CurrentNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.channel2VoltageNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.channel2LimitsLabel = new System.Windows.Forms.Label();
            this.channel3CurrentNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.channel3VoltageNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.channel3LimitsLabel = new System.Windows.Forms.Label();
            this.numberParallelDevicesLabel = new System.Windows.Forms.Label();
            this.numberParallelDevicesNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.settingsName0TextBox = new System.Windows.Forms.TextBox();
            this.settingsNameLabel = new System.Windows.Forms.Label();
            this.settingsName1TextBox = new System.Windows.Forms.TextBox();
            this.settingsName2TextBox = new System.Windows.Forms.TextBox();
            this.settingsName3TextBox = new System.Windows.Forms.TextBox();
            this.settingsNameTextBox = new System.Windows.Forms.TextBox();
            this.measurementNameTextBox = new System.Windows.Forms.TextBox();
            this.measurementName3TextBox = new System.Windows.Forms.TextBox();
            this.measurementName2TextBox = new System.Windows.Forms.TextBox();
            this.measurementName1TextBox = new System.Windows.Forms.TextBox();
            this.measurementNameLabel = new System.Windows.Forms.Label();
            this.measurementName0TextBox = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.channel0CurrentNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.channel0VoltageNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.channel1CurrentNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.channel1VoltageNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.channel2CurrentNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.channel2VoltageNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.channel3CurrentNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.channel3VoltageNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numberParallelDevicesNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // senseCheckBox
            // 
            this.senseCheckBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
            this.senseCheckBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            this.senseCheckBox.AutoSize = true;
            this.senseCheckBox.DoubleValue = 0D;
            this.senseCheckBox.Location = new System.Drawing.Point(8, 8);
            this.senseCheckBox.Name = "senseCheckBox";
            this.senseCheckBox.Persistent = false;
            this.senseCheckBox.SetEvent = null;
            this.senseCheckBox.SetString = null;
            this.senseCheckBox.SetValue = null;
            this.senseCheckBox.Size = new System.Drawing.Size(88, 17);
            this.senseCheckBox.StringValue = null;
            this.senseCheckBox.TabIndex = 202;
            this.senseCheckBox.Tag = "Checked:SettingsOptions.Sense";
            this.senseCheckBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
            this.senseCheckBox.Text = "Sense active";
            this.senseCheckBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            this.senseCheckBox.UseVisualStyleBackColor = true;
            // 
            // fanCheckBox
            // 
            this.fanCheckBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
            this.fanCheckBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            this.fanCheckBox.AutoSize = true;
            this.fanCheckBox.DoubleValue = 0D;
            this.fanCheckBox.Location = new System.Drawing.Point(8, 31);
            this.fanCheckBox.Name = "fanCheckBox";
            this.fanCheckBox.Persistent = false;
            this.fanCheckBox.SetEvent = null;
            this.fanCheckBox.SetString = null;
            this.fanCheckBox.SetValue = null;
            this.fanCheckBox.Size = new System.Drawing.Size(76, 17);
            this.fanCheckBox.StringValue = null;
            this.fanCheckBox.TabIndex = 203;
            this.fanCheckBox.Tag = "Checked:SettingsOptions.Fan";
            this.fanCheckBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
            this.fanCheckBox.Text = "Fan active";
            this.fanCheckBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            this.fanCheckBox.UseVisualStyleBackColor = true;
            // 
            // resetCheckBox
            // 
            this.resetCheckBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
            this.resetCheckBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            this.resetCheckBox.AutoSize = true;
            this.resetCheckBox.DoubleValue = 0D;
            this.resetCheckBox.Location = new System.Drawing.Point(8, 76);
            this.resetCheckBox.Name = "resetCheckBox";
            this.resetCheckBox.Persistent = false;
            this.resetCheckBox.SetEvent = null;
            this.resetCheckBox.SetString = null;
            this.resetCheckBox.SetValue = null;
            this.resetCheckBox.Size = new System.Drawing.Size(104, 17);
            this.resetCheckBox.StringValue = null;
            this.resetCheckBox.TabIndex = 204;
            this.resetCheckBox.Tag = "Checked:SettingsOptions.AutoReset";
            this.resetCheckBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
            this.resetCheckBox.Text = "Reset on startup";
            this.resetCheckBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            this.resetCheckBox.UseVisualStyleBackColor = true;
            // 
            // autoResetOnEndCheckBox
            // 
            this.autoResetOnEndCheckBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
            this.autoResetOnEndCheckBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            this.autoResetOnEndCheckBox.AutoSize = true;
            this.autoResetOnEndCheckBox.DoubleValue = 0D;
            this.autoResetOnEndCheckBox.Location = new System.Drawing.Point(8, 99);
            this.autoResetOnEndCheckBox.Name = "autoResetOnEndCheckBox";
            this.autoResetOnEndCheckBox.Persistent = false;
            this.autoResetOnEndCheckBox.SetEvent = null;
            this.autoResetOnEndCheckBox.SetString = null;
            this.autoResetOnEndCheckBox.SetValue = null;
            this.autoResetOnEndCheckBox.Size = new System.Drawing.Size(131, 17);
            this.autoResetOnEndCheckBox.StringValue = null;
            this.autoResetOnEndCheckBox.TabIndex = 205;
            this.autoResetOnEndCheckBox.Tag = "Checked:SettingsOptions.AutoResetOnEnd";
            this.autoResetOnEndCheckBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
            this.autoResetOnEndCheckBox.Text = "Reset on program end";
            this.autoResetOnEndCheckBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            this.autoResetOnEndCheckBox.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 55);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(421, 13);
            this.label1.TabIndex = 206;
            this.label1.Text = "The sense and fan status is transmitted only when  new setpoints are set or during" +
                " reset.";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(174, 149);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(57, 13);
            this.label3.TabIndex = 223;
            this.label3.Text = "Current [A]";
            // 
            // channel0CurrentNumericUpDown
            // 
            this.channel0CurrentNumericUpDown.DecimalPlaces = 3;
            this.channel0CurrentNumericUpDown.Location = new System.Drawing.Point(177, 165);
            this.channel0CurrentNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.channel0CurrentNumericUpDown.Name = "channel0CurrentNumericUpDown";
            this.channel0CurrentNumericUpDown.Size = new System.Drawing.Size(74, 20);
            this.channel0CurrentNumericUpDown.TabIndex = 222;
            this.channel0CurrentNumericUpDown.Tag = "Value:SettingsOptions.Channel0Current";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(94, 149);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 13);
            this.label2.TabIndex = 221;
            this.label2.Text = "Power [V]";
            // 
            // channel0VoltageNumericUpDown
            // 
            this.channel0VoltageNumericUpDown.DecimalPlaces = 3;
            this.channel0VoltageNumericUpDown.Location = new System.Drawing.Point(97, 165);
            this.channel0VoltageNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.channel0VoltageNumericUpDown.Name = "channel0VoltageNumericUpDown";
            this.channel0VoltageNumericUpDown.Size = new System.Drawing.Size(74, 20);
            this.channel0VoltageNumericUpDown.TabIndex = 220;
            this.channel0VoltageNumericUpDown.Tag = "Value:SettingsOptions.Channel0Voltage";
            // 
            // channel0LimitsLabel
            // 
            this.channel0LimitsLabel.AutoSize = true;
            this.channel0LimitsLabel.Location = new System.Drawing.Point(5, 167);
            this.channel0LimitsLabel.Name = "channel0LimitsLabel";
            this.channel0LimitsLabel.Size = new System.Drawing.Size(86, 13);
            this.channel0LimitsLabel.TabIndex = 219;
            this.channel0LimitsLabel.Text = "Limits channel 0:";
            // 
            // channel1CurrentNumericUpDown
            // 
            this.channel1CurrentNumericUpDown.DecimalPlaces = 3;
            this.channel1CurrentNumericUpDown.Location = new System.Drawing.Point(177, 191);
            this.channel1CurrentNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.channel1CurrentNumericUpDown.Name = "channel1CurrentNumericUpDown";
            this.channel1CurrentNumericUpDown.Size = new System.Drawing.Size(74, 20);
            this.channel1CurrentNumericUpDown.TabIndex = 226;
            this.channel1CurrentNumericUpDown.Tag = "Value:SettingsOptions.Channel1Current";
            // 
            // channel1VoltageNumericUpDown
            // 
            this.channel1VoltageNumericUpDown.DecimalPlaces = 3;
            this.channel1VoltageNumericUpDown.Location = new System.Drawing.Point(97, 191);
            this.channel1VoltageNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.channel1VoltageNumericUpDown.Name = "channel1VoltageNumericUpDown";
            this.channel1VoltageNumericUpDown.Size = new System.Drawing.Size(74, 20);
            this.channel1VoltageNumericUpDown.TabIndex = 225;
            this.channel1VoltageNumericUpDown.Tag = "Value:SettingsOptions.Channel1Voltage";
            // 
            // channel1LimitsLabel
            // 
            this.channel1LimitsLabel.AutoSize = true;
            this.channel1LimitsLabel.Location = new System.Drawing.Point(5, 193);
            this.channel1LimitsLabel.Name = "channel1LimitsLabel";
            this.channel1LimitsLabel.Size = new System.Drawing.Size(86, 13);
            this.channel1LimitsLabel.TabIndex = 224;
            this.channel1LimitsLabel.Text = "Limits channel 1:";
            // 
            // channel2CurrentNumericUpDown
            // 
            this.channel2CurrentNumericUpDown.DecimalPlaces = 3;
            this.channel2CurrentNumericUpDown.Location = new System.Drawing.Point(177, 217);
            this.channel2CurrentNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.channel2CurrentNumericUpDown.Name = "channel2CurrentNumericUpDown";
            this.channel2CurrentNumericUpDown.Size = new System.Drawing.Size(74, 20);
            this.channel2CurrentNumericUpDown.TabIndex = 229;
            this.channel2CurrentNumericUpDown.Tag = "Value:SettingsOptions.Channel2Current";
            // 
            // channel2VoltageNumericUpDown
            // 
            this.channel2VoltageNumericUpDown.DecimalPlaces = 3;
            this.channel2VoltageNumericUpDown.Location = new System.Drawing.Point(97, 217);
            this.channel2VoltageNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.channel2VoltageNumericUpDown.Name = "channel2VoltageNumericUpDown";
            this.channel2VoltageNumericUpDown.Size = new System.Drawing.Size(74, 20);
            this.channel2VoltageNumericUpDown.TabIndex = 228;
            this.channel2VoltageNumericUpDown.Tag = "Value:SettingsOptions.Channel2Voltage";
            // 
            // channel2LimitsLabel
            // 
            this.channel2LimitsLabel.AutoSize = true;
            this.channel2LimitsLabel.Location = new System.Drawing.Point(5, 219);
            this.channel2LimitsLabel.Name = "channel2LimitsLabel";
            this.channel2LimitsLabel.Size = new System.Drawing.Size(86, 13);
            this.channel2LimitsLabel.TabIndex = 227;
            this.channel2LimitsLabel.Text = "Limits channel 2:";
            // 
            // channel3CurrentNumericUpDown
            // 
            this.channel3CurrentNumericUpDown.DecimalPlaces = 3;
            this.channel3CurrentNumericUpDown.Location = new System.Drawing.Point(177, 243);
            this.channel3CurrentNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.channel3CurrentNumericUpDown.Name = "channel3CurrentNumericUpDown";
            this.channel3CurrentNumericUpDown.Size = new System.Drawing.Size(74, 20);
            this.channel3CurrentNumericUpDown.TabIndex = 232;
            this.channel3CurrentNumericUpDown.Tag = "Value:SettingsOptions.Channel3Current";
            // 
            // channel3VoltageNumericUpDown
            // 
            this.channel3VoltageNumericUpDown.DecimalPlaces = 3;
            this.channel3VoltageNumericUpDown.Location = new System.Drawing.Point(97, 243);
            this.channel3VoltageNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.channel3VoltageNumericUpDown.Name = "channel3VoltageNumericUpDown";
            this.channel3VoltageNumericUpDown.Size = new System.Drawing.Size(74, 20);
            this.channel3VoltageNumericUpDown.TabIndex = 231;
            this.channel3VoltageNumericUpDown.Tag = "Value:SettingsOptions.Channel3Voltage";
            // 
            // channel3LimitsLabel
            // 
            this.channel3LimitsLabel.AutoSize = true;
            this.channel3LimitsLabel.Location = new System.Drawing.Point(5, 245);
            this.channel3LimitsLabel.Name = "channel3LimitsLabel";
            this.channel3LimitsLabel.Size = new System.Drawing.Size(86, 13);
            this.channel3LimitsLabel.TabIndex = 230;
            this.channel3LimitsLabel.Text = "Limits channel 3:";
            // 
            // numberParallelDevicesLabel
            // 
            this.numberParallelDevicesLabel.AutoSize = true;
            this.numberParallelDevicesLabel.Location = new System.Drawing.Point(7, 123);
            this.numberParallelDevicesLabel.Name = "numberParallelDevicesLabel";
            this.numberParallelDevicesLabel.Size = new System.Drawing.Size(132, 13);
            this.numberParallelDevicesLabel.TabIndex = 233;
            this.numberParallelDevicesLabel.Text = "Number of parallel devices";
            // 
            // numberParallelDevicesNumericUpDown
            // 
            this.numberParallelDevicesNumericUpDown.Location = new System.Drawing.Point(177, 121);
            this.numberParallelDevicesNumericUpDown.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.numberParallelDevicesNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numberParallelDevicesNumericUpDown.Name = "numberParallelDevicesNumericUpDown";
            this.numberParallelDevicesNumericUpDown.Size = new System.Drawing.Size(44, 20);
            this.numberParallelDevicesNumericUpDown.TabIndex = 234;
            this.numberParallelDevicesNumericUpDown.Tag = "Value:SettingsOptions.NumberParallelDevices";
            this.numberParallelDevicesNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // settingsName0TextBox
            // 
            this.settingsName0TextBox.Location = new System.Drawing.Point(261, 165);
            this.settingsName0TextBox.Name = "settingsName0TextBox";
            this.settingsName0TextBox.Size = new System.Drawing.Size(115, 20);
            this.settingsName0TextBox.TabIndex = 235;
            this.settingsName0TextBox.Tag = "Text:SettingsOptions.Channel0SettingsName";
            // 
            // settingsNameLabel
            // 
            this.settingsNameLabel.AutoSize = true;
            this.settingsNameLabel.Location = new System.Drawing.Point(258, 149);
            this.settingsNameLabel.Name = "settingsNameLabel";
            this.settingsNameLabel.Size = new System.Drawing.Size(74, 13);
            this.settingsNameLabel.TabIndex = 236;
            this.settingsNameLabel.Text = "Settings name";
            // 
            // settingsName1TextBox
            // 
            this.settingsName1TextBox.Location = new System.Drawing.Point(261, 190);
            this.settingsName1TextBox.Name = "settingsName1TextBox";
            this.settingsName1TextBox.Size = new System.Drawing.Size(115, 20);
            this.settingsName1TextBox.TabIndex = 237;
            this.settingsName1TextBox.Tag = "Text:SettingsOptions.Channel1SettingsName";
            // 
            // settingsName2TextBox
            // 
            this.settingsName2TextBox.Location = new System.Drawing.Point(261, 216);
            this.settingsName2TextBox.Name = "settingsName2TextBox";
            this.settingsName2TextBox.Size = new System.Drawing.Size(115, 20);
            this.settingsName2TextBox.TabIndex = 238;
            this.settingsName2TextBox.Tag = "Text:SettingsOptions.Channel2SettingsName";
            // 
            // settingsName3TextBox
            // 
            this.settingsName3TextBox.Location = new System.Drawing.Point(261, 242);
            this.settingsName3TextBox.Name = "settingsName3TextBox";
            this.settingsName3TextBox.Size = new System.Drawing.Size(115, 20);
            this.settingsName3TextBox.TabIndex = 239;
            this.settingsName3TextBox.Tag = "Text:SettingsOptions.Channel3SettingsName";
            // 
            // settingsNameTextBox
            // 
            this.settingsNameTextBox.Location = new System.Drawing.Point(261, 164);
            this.settingsNameTextBox.Name = "settingsNameTextBox";
            this.settingsNameTextBox.Size = new System.Drawing.Size(115, 20);
            this.settingsNameTextBox.TabIndex = 240;
            this.settingsNameTextBox.Tag = "Text:SettingsOptions.SettingsName";
            // 
            // measurementNameTextBox
            // 
            this.measurementNameTextBox.Location = new System.Drawing.Point(382, 165);
            this.measurementNameTextBox.Name = "measurementNameTextBox";
            this.measurementNameTextBox.Size = new System.Drawing.Size(115, 20);
            this.measurementNameTextBox.TabIndex = 252;
            this.measurementNameTextBox.Tag = "Text:SettingsOptions.MeasurementName";
            // 
            // measurementName3TextBox
            // 
            this.measurementName3TextBox.Location = new System.Drawing.Point(382, 243);
            this.measurementName3TextBox.Name = "measurementName3TextBox";
            this.measurementName3TextBox.Size = new System.Drawing.Size(115, 20);
            this.measurementName3TextBox.TabIndex = 251;
            this.measurementName3TextBox.Tag = "Text:SettingsOptions.Channel3MeasurementName";
            // 
            // measurementName2TextBox
            // 
            this.measurementName2TextBox.Location = new System.Drawing.Point(382, 217);
            this.measurementName2TextBox.Name = "measurementName2TextBox";
            this.measurementName2TextBox.Size = new System.Drawing.Size(115, 20);
            this.measurementName2TextBox.TabIndex = 250;
            this.measurementName2TextBox.Tag = "Text:SettingsOptions.Channel2MeasurementName";
            // 
            // measurementName1TextBox
            // 
            this.measurementName1TextBox.Location = new System.Drawing.Point(382, 191);
            this.measurementName1TextBox.Name = "measurementName1TextBox";
            this.measurementName1TextBox.Size = new System.Drawing.Size(115, 20);
            this.measurementName1TextBox.TabIndex = 249;
            this.measurementName1TextBox.Tag = "Text:SettingsOptions.Channel1MeasurementName";
            // 
            // measurementNameLabel
            // 
            this.measurementNameLabel.AutoSize = true;
            this.measurementNameLabel.Location = new System.Drawing.Point(379, 150);
            this.measurementNameLabel.Name = "measurementNameLabel";
            this.measurementNameLabel.Size = new System.Drawing.Size(100, 13);
            this.measurementNameLabel.TabIndex = 248;
            this.measurementNameLabel.Text = "Measurement name";
            // 
            // measurementName0TextBox
            // 
            this.measurementName0TextBox.Location = new System.Drawing.Point(382, 166);
            this.measurementName0TextBox.Name = "measurementName0TextBox";
            this.measurementName0TextBox.Size = new System.Drawing.Size(115, 20);
            this.measurementName0TextBox.TabIndex = 247;
            this.measurementName0TextBox.Tag = "Text:SettingsOptions.Channel0MeasurementName";
            // 
            // SettingsOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.measurementNameTextBox);                     
            this.Controls.Add(this.measurementName3TextBox);
            this.Controls.Add(this.measurementName2TextBox);
            this.Controls.Add(this.measurementName1TextBox);
            this.Controls.Add(this.measurementNameLabel);
            this.Controls.Add(this.measurementName0TextBox);
            this.Controls.Add(this.settingsNameTextBox);
            this.Controls.Add(this.settingsName3TextBox);
            this.Controls.Add(this.settingsName2TextBox);
            this.Controls.Add(this.settingsName1TextBox);
            this.Controls.Add(this.settingsNameLabel);
            this.Controls.Add(this.settingsName0TextBox);
            this.Controls.Add(this.numberParallelDevicesNumericUpDown);
            this.Controls.Add(this.numberParallelDevicesLabel);
            this.Controls.Add(this.channel3CurrentNumericUpDown);
            this.Controls.Add(this.channel3VoltageNumericUpDown);
            this.Controls.Add(this.channel3LimitsLabel);
            this.Controls.Add(this.channel2CurrentNumericUpDown);
            this.Controls.Add(this.channel2VoltageNumericUpDown);
            this.Controls.Add(this.channel2LimitsLabel);
            this.Controls.Add(this.channel1CurrentNumericUpDown);
            this.Controls.Add(this.channel1VoltageNumericUpDown);
            this.Controls.Add(this.channel1LimitsLabel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.channel0CurrentNumericUpDown);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.channel0VoltageNumericUpDown);
            this.Controls.Add(this.channel0LimitsLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.autoResetOnEndCheckBox);
            this.Controls.Add(this.resetCheckBox);
            this.Controls.Add(this.fanCheckBox);
            this.Controls.Add(this.senseCheckBox);
            this.Name = "SettingsOptionsControl";
            this.Size = new System.Drawing.Size(513, 280);
            this.Title = "Settings";
            ((System.ComponentModel.ISupportInitialize)(this.channel0CurrentNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.channel0VoltageNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.channel1CurrentNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.channel1VoltageNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.channel2CurrentNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.channel2VoltageNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.channel3CurrentNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.channel3VoltageNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numberParallelDevicesNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        // variable for the components container
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Constructor
        /// </summary>
        public SettingsOptionsControl()
        {
            // Must run before SetNumberChannels, which reads the fields created here and would
            // throw NullReferenceException without them.
            InitializeComponent();
        }

        /// <summary>
        /// Takes the device type display text. Its only effect is control visibility, and the
        /// values already in the boxes are left as they are.
        /// </summary>
        public void SetNumberChannels(string deviceType)
        {
            // Every switch branch assigns all five flags, which the compiler requires before they
            // are read below.
            bool channel0Visible;
            bool channel1Visible;
            bool channel2Visible;
            bool channel3Visible;
            bool settingsInDevice;
            // Removing slashes and spaces turns display text into an enum member name; for
            // example, "Agilent N6700B via IEC" becomes "AgilentN6700BviaIEC". Enum.Parse throws
            // ArgumentException when no member matches and is case-sensitive here, and a null
            // deviceType throws at Replace.
            switch ((PowerSupplyType)Enum.Parse(typeof(PowerSupplyType), deviceType.Replace("/", "").Replace(" ", "")))
            {
                // Two channels with per-channel names, the same layout as the Toellner case below.
                case PowerSupplyType.AgilentE3649AviaRS232:
                    channel0Visible = true;
                    channel1Visible = true;
                    channel2Visible = false;
                    channel3Visible = false;
                    settingsInDevice = true;
                    numberParallelDevicesLabel.Visible = false;
                    numberParallelDevicesNumericUpDown.Visible = false;
                    break;

                case PowerSupplyType.Toellner8952viaRS232:
                    channel0Visible = true;
                    channel1Visible = true;
                    channel2Visible = false;
                    channel3Visible = false;
                    settingsInDevice = true;
                    numberParallelDevicesLabel.Visible = false;
                    numberParallelDevicesNumericUpDown.Visible = false;
                    break;

                // Both transports of this model get four channels with per-channel names.
                case PowerSupplyType.AgilentN6700BviaNI488:
                case PowerSupplyType.AgilentN6700BviaIEC:
                    channel0Visible = true;
                    channel1Visible = true;
                    channel2Visible = true;
                    channel3Visible = true;
                    settingsInDevice = true;
                    numberParallelDevicesLabel.Visible = false;
                    numberParallelDevicesNumericUpDown.Visible = false;
                    break;

                // The only type that shows the parallel device count. It has one channel and uses
                // the shared name boxes.
                case PowerSupplyType.LambdaviaRS232:
                    channel0Visible = true;
                    channel1Visible = false;
                    channel2Visible = false;
                    channel3Visible = false;
                    settingsInDevice = false;
                    numberParallelDevicesLabel.Visible = true;
                    numberParallelDevicesNumericUpDown.Visible = true;
                    break;

                // Gives the same result as the default branch.
                case PowerSupplyType.Userimplentedpowersupply:
                    channel0Visible = true;
                    channel1Visible = false;
                    channel2Visible = false;
                    channel3Visible = false;
                    settingsInDevice = false;
                    numberParallelDevicesLabel.Visible = false;
                    numberParallelDevicesNumericUpDown.Visible = false;
                    break;

                // Reached by any other parsed value, including a numeric string that Enum.Parse
                // accepts even without a named member.
                default:
                    channel0Visible = true;
                    channel1Visible = false;
                    channel2Visible = false;
                    channel3Visible = false;
                    settingsInDevice = false;
                    numberParallelDevicesLabel.Visible = false;
                    numberParallelDevicesNumericUpDown.Visible = false;
                    break;
            }

            // The column headers and the two name headings are not changed here, so they stay
            // visible for every type.
            channel0LimitsLabel.Visible = channel0Visible;
            channel1LimitsLabel.Visible = channel1Visible;
            channel2LimitsLabel.Visible = channel2Visible;
            channel3LimitsLabel.Visible = channel3Visible;

            // With settings in the device, each visible channel gets its own name boxes and the
            // shared pair is hidden; otherwise only the shared pair shows. For example, Lambda
            // shows only settingsNameTextBox and measurementNameTextBox.
            if (settingsInDevice)
            {
                this.settingsNameTextBox.Visible = false;
                this.settingsName0TextBox.Visible = channel0Visible;
                this.settingsName1TextBox.Visible = channel1Visible;
                this.settingsName2TextBox.Visible = channel2Visible;
                this.settingsName3TextBox.Visible = channel3Visible;

                this.measurementNameTextBox.Visible = false;
                this.measurementName0TextBox.Visible = channel0Visible;
                this.measurementName1TextBox.Visible = channel1Visible;
                this.measurementName2TextBox.Visible = channel2Visible;
                this.measurementName3TextBox.Visible = channel3Visible;
            }
            else
            {
                this.settingsNameTextBox.Visible = true;
                this.settingsName0TextBox.Visible = false;
                this.settingsName1TextBox.Visible = false;
                this.settingsName2TextBox.Visible = false;
                this.settingsName3TextBox.Visible = false;

                this.measurementNameTextBox.Visible = true;
                this.measurementName0TextBox.Visible = false;
                this.measurementName1TextBox.Visible = false;
                this.measurementName2TextBox.Visible = false;
                this.measurementName3TextBox.Visible = false;
            }

            // The limit boxes follow the same channel flags as their row labels, so a hidden
            // channel shows neither its label nor its boxes.
            this.channel0CurrentNumericUpDown.Visible = channel0Visible;
            this.channel1CurrentNumericUpDown.Visible = channel1Visible;
            this.channel2CurrentNumericUpDown.Visible = channel2Visible;
            this.channel3CurrentNumericUpDown.Visible = channel3Visible;

            this.channel0VoltageNumericUpDown.Visible = channel0Visible;
            this.channel1VoltageNumericUpDown.Visible = channel1Visible;
            this.channel2VoltageNumericUpDown.Visible = channel2Visible;
            this.channel3VoltageNumericUpDown.Visible = channel3Visible;
        }
    }
}

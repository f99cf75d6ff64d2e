namespace LORREVEX.Options
{
    partial class CommunicationOptionsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private LORREVEX.Framework.Controls.LORREVEXNumericUpDown boardIdNumericUpDown;
        private System.Windows.Forms.Label boardIdLabel;
        private LORREVEX.Framework.Controls.LORREVEXCheckBox autoOpenCheckBox;
        private LORREVEX.Framework.Controls.LORREVEXCheckBox activeCheckBox;
        private System.Windows.Forms.Label primaryAddressLabel;
        private LORREVEX.Framework.Controls.LORREVEXNumericUpDown primaryAddressNumericUpDown;
        private System.Windows.Forms.ComboBox deviceTypeComboBox;
        private System.Windows.Forms.Label deviceTypeLabel;
        private LORREVEX.Framework.Controls.LORREVEXNumericUpDown comPortNumericUpDown;
        private System.Windows.Forms.Label comPortLabel;
        private System.Windows.Forms.Label hintLabel;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.boardIdNumericUpDown = new LORREVEX.Framework.Controls.LORREVEXNumericUpDown();
            this.boardIdLabel = new System.Windows.Forms.Label();
            this.autoOpenCheckBox = new LORREVEX.Framework.Controls.LORREVEXCheckBox();
            this.activeCheckBox = new LORREVEX.Framework.Controls.LORREVEXCheckBox();
            this.primaryAddressLabel = new System.Windows.Forms.Label();
            this.primaryAddressNumericUpDown = new LORREVEX.Framework.Controls.LORREVEXNumericUpDown();
            this.deviceTypeComboBox = new System.Windows.Forms.ComboBox();
            this.deviceTypeLabel = new System.Windows.Forms.Label();
            this.comPortNumericUpDown = new LORREVEX.Framework.Controls.LORREVEXNumericUpDown();
            this.comPortLabel = new System.Windows.Forms.Label();
            this.hintLabel = new System.Windows.Forms.Label();
            this.baudrateLabel = new System.Windows.Forms.Label();
            this.baudrateCombobox = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.boardIdNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.primaryAddressNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comPortNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // boardIdNumericUpDown
            // 
            this.boardIdNumericUpDown.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
            this.boardIdNumericUpDown.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            this.boardIdNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.boardIdNumericUpDown.DoubleValue = 0D;
            this.boardIdNumericUpDown.Location = new System.Drawing.Point(97, 34);
            this.boardIdNumericUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.boardIdNumericUpDown.Name = "boardIdNumericUpDown";
            this.boardIdNumericUpDown.Persistent = false;
            this.boardIdNumericUpDown.SetEvent = null;
            this.boardIdNumericUpDown.SetString = null;
            this.boardIdNumericUpDown.SetValue = null;
            this.boardIdNumericUpDown.Size = new System.Drawing.Size(123, 20);
            this.boardIdNumericUpDown.StringValue = null;
            this.boardIdNumericUpDown.TabIndex = 205;
            this.boardIdNumericUpDown.Tag = "Value:CommunicationOptions.BoardId";
            this.boardIdNumericUpDown.TestMode = LORREVEX.Framework.Options.TestMode.None;
            this.boardIdNumericUpDown.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            // 
            // boardIdLabel
            // 
            this.boardIdLabel.AutoSize = true;
            this.boardIdLabel.Location = new System.Drawing.Point(9, 36);
            this.boardIdLabel.Name = "boardIdLabel";
            this.boardIdLabel.Size = new System.Drawing.Size(49, 13);
            this.boardIdLabel.TabIndex = 204;
            this.boardIdLabel.Text = "Board ID";
            // 
            // autoOpenCheckBox
            // 
            this.autoOpenCheckBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
            this.autoOpenCheckBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            this.autoOpenCheckBox.AutoSize = true;
            this.autoOpenCheckBox.DoubleValue = 0D;
            this.autoOpenCheckBox.Location = new System.Drawing.Point(97, 109);
            this.autoOpenCheckBox.Name = "autoOpenCheckBox";
            this.autoOpenCheckBox.Persistent = false;
            this.autoOpenCheckBox.SetEvent = null;
            this.autoOpenCheckBox.SetString = null;
            this.autoOpenCheckBox.SetValue = null;
            this.autoOpenCheckBox.Size = new System.Drawing.Size(75, 17);
            this.autoOpenCheckBox.StringValue = null;
            this.autoOpenCheckBox.TabIndex = 203;
            this.autoOpenCheckBox.Tag = "Checked:CommunicationOptions.AutoOpen";
            this.autoOpenCheckBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
            this.autoOpenCheckBox.Text = "Auto open";
            this.autoOpenCheckBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            this.autoOpenCheckBox.UseVisualStyleBackColor = true;
            // 
            // activeCheckBox
            // 
            this.activeCheckBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
            this.activeCheckBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            this.activeCheckBox.AutoSize = true;
            this.activeCheckBox.DoubleValue = 0D;
            this.activeCheckBox.Location = new System.Drawing.Point(97, 86);
            this.activeCheckBox.Name = "activeCheckBox";
            this.activeCheckBox.Persistent = false;
            this.activeCheckBox.SetEvent = null;
            this.activeCheckBox.SetString = null;
            this.activeCheckBox.SetValue = null;
            this.activeCheckBox.Size = new System.Drawing.Size(56, 17);
            this.activeCheckBox.StringValue = null;
            this.activeCheckBox.TabIndex = 202;
            this.activeCheckBox.Tag = "Checked:CommunicationOptions.Active";
            this.activeCheckBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
            this.activeCheckBox.Text = "Active";
            this.activeCheckBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            this.activeCheckBox.UseVisualStyleBackColor = true;
            // 
            // primaryAddressLabel
            // 
            this.primaryAddressLabel.AutoSize = true;
            this.primaryAddressLabel.Location = new System.Drawing.Point(9, 62);
            this.primaryAddressLabel.Name = "primaryAddressLabel";
            this.primaryAddressLabel.Size = new System.Drawing.Size(82, 13);
            this.primaryAddressLabel.TabIndex = 206;
            this.primaryAddressLabel.Text = "Primary Address";
            // 
            // primaryAddressNumericUpDown
            // 
            this.primaryAddressNumericUpDown.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
            this.primaryAddressNumericUpDown.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            this.primaryAddressNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.primaryAddressNumericUpDown.DoubleValue = 0D;
            this.primaryAddressNumericUpDown.Location = new System.Drawing.Point(97, 60);
            this.primaryAddressNumericUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.primaryAddressNumericUpDown.Name = "primaryAddressNumericUpDown";
            this.primaryAddressNumericUpDown.Persistent = false;
            this.primaryAddressNumericUpDown.SetEvent = null;
            this.primaryAddressNumericUpDown.SetString = null;
            this.primaryAddressNumericUpDown.SetValue = null;
            this.primaryAddressNumericUpDown.Size = new System.Drawing.Size(123, 20);
            this.primaryAddressNumericUpDown.StringValue = null;
            this.primaryAddressNumericUpDown.TabIndex = 208;
            this.primaryAddressNumericUpDown.Tag = "Value:CommunicationOptions.PrimaryAddress";
            this.primaryAddressNumericUpDown.TestMode = LORREVEX.Framework.Options.TestMode.None;
            this.primaryAddressNumericUpDown.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            // 
            // deviceTypeComboBox
            // 
            this.deviceTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.deviceTypeComboBox.FormattingEnabled = true;
            this.deviceTypeComboBox.Items.AddRange(new object[] {
            "Toellner 8805 via NI488",
            "Toellner 887x via RS232",
            "Toellner 8952 via RS232",
            "Gossen SSP 120/240/320 via RS232",
            "Agilent E3632A via NI488",
            "Agilent E3632A via IEC",
            "Agilent E3632A via RS232",
            "Agilent E3634A via NI488",
            "Agilent E3634A via IEC",
            "Agilent E3634A via RS232",
            "Agilent E3640A via RS232",
            "Agilent E3649A via RS232",
            "Agilent N6700B via NI488",
            "Agilent N6700B via IEC",
            "Velleman PS3005D",
            "Lambda via RS232",
            "User implented power supply"});
            this.deviceTypeComboBox.Location = new System.Drawing.Point(97, 3);
            this.deviceTypeComboBox.Name = "deviceTypeComboBox";
            this.deviceTypeComboBox.Size = new System.Drawing.Size(123, 21);
            this.deviceTypeComboBox.TabIndex = 209;
            this.deviceTypeComboBox.Tag = "SelectedItem:DeviceType";
            this.deviceTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.DeviceTypeComboBoxSelectedIndexChanged);
            // 
            // deviceTypeLabel
            // 
            this.deviceTypeLabel.AutoSize = true;
            this.deviceTypeLabel.Location = new System.Drawing.Point(9, 6);
            this.deviceTypeLabel.Name = "deviceTypeLabel";
            this.deviceTypeLabel.Size = new System.Drawing.Size(64, 13);
            this.deviceTypeLabel.TabIndex = 210;
            this.deviceTypeLabel.Text = "Device type";
            // 
            // comPortNumericUpDown
            // 
            this.comPortNumericUpDown.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
            this.comPortNumericUpDown.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            this.comPortNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comPortNumericUpDown.DoubleValue = 1D;
            this.comPortNumericUpDown.Location = new System.Drawing.Point(97, 34);
            this.comPortNumericUpDown.Maximum = new decimal(new int[] {
            128,
            0,
            0,
            0});
            this.comPortNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.comPortNumericUpDown.Name = "comPortNumericUpDown";
            this.comPortNumericUpDown.Persistent = false;
            this.comPortNumericUpDown.SetEvent = null;
            this.comPortNumericUpDown.SetString = null;
            this.comPortNumericUpDown.SetValue = null;
            this.comPortNumericUpDown.Size = new System.Drawing.Size(123, 20);
            this.comPortNumericUpDown.StringValue = "1";
            this.comPortNumericUpDown.TabIndex = 212;
            this.comPortNumericUpDown.Tag = "Value:CommunicationOptions.PortNumber";
            this.comPortNumericUpDown.TestMode = LORREVEX.Framework.Options.TestMode.None;
            this.comPortNumericUpDown.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
            this.comPortNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.comPortNumericUpDown.Visible = false;
            // 
            // comPortLabel
            // 
            this.comPortLabel.AutoSize = true;
            this.comPortLabel.Location = new System.Drawing.Point(9, 36);
            this.comPortLabel.Name = "comPortLabel";
            this.comPortLabel.Size = new System.Drawing.Size(64, 13);
            this.comPortLabel.TabIndex = 211;
            this.comPortLabel.Text = "Port number";
            this.comPortLabel.Visible = false;
            // 
            // hintLabel
            // 
            this.hintLabel.AutoSize = true;
            this.hintLabel.Location = new System.Drawing.Point(94, 133);
            this.hintLabel.Name = "hintLabel";
            this.hintLabel.Size = new System.Drawing.Size(48, 13);
            this.hintLabel.TabIndex = 213;
            this.hintLabel.Text = "Settings:";
            this.hintLabel.Visible = false;
            // 
            // baudrateLabel
            // 
            this.baudrateLabel.AutoSize = true;
            this.baudrateLabel.Location = new System.Drawing.Point(9, 62);
            this.baudrateLabel.Name = "baudrateLabel";
            this.baudrateLabel.Size = new System.Drawing.Size(50, 13);
            this.baudrateLabel.TabIndex = 215;
            this.baudrateLabel.Text = "Baudrate";
            // 
            // baudrateCombobox
            // 
            this.baudrateCombobox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.baudrateCombobox.FormattingEnabled = true;
            this.baudrateCombobox.Items.AddRange(new object[] {
            "9600",
            "19200",
            "38400",
            "57600",
            "115200"});
            this.baudrateCombobox.Location = new System.Drawing.Point(97, 59);
            this.baudrateCombobox.Name = "baudrateCombobox";
            this.baudrateCombobox.Size = new System.Drawing.Size(123, 21);
            this.baudrateCombobox.TabIndex = 214;
            this.baudrateCombobox.Tag = "Text:Baudrate";
            // 
            // CommunicationOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.baudrateLabel);
            this.Controls.Add(this.baudrateCombobox);
            this.Controls.Add(this.hintLabel);
            this.Controls.Add(this.comPortNumericUpDown);
            this.Controls.Add(this.comPortLabel);
            this.Controls.Add(this.deviceTypeLabel);
            this.Controls.Add(this.deviceTypeComboBox);
            this.Controls.Add(this.primaryAddressNumericUpDown);
            this.Controls.Add(this.primaryAddressLabel);
            this.Controls.Add(this.boardIdNumericUpDown);
            this.Controls.Add(this.boardIdLabel);
            this.Controls.Add(this.autoOpenCheckBox);
            this.Controls.Add(this.activeCheckBox);
            this.Name = "CommunicationOptionsControl";
            this.Size = new System.Drawing.Size(223, 227);
            this.Title = "Power supply";
            ((System.ComponentModel.ISupportInitialize)(this.boardIdNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.primaryAddressNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comPortNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label baudrateLabel;
        private System.Windows.Forms.ComboBox baudrateCombobox;
        private readonly SettingsOptionsControl settingsOptionsControl;
    }
}

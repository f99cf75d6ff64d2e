/*
 * Shows a page for editing one tool's options, with controls built in InitializeComponent whose
 * Tag strings pair a control property (Text or Checked) with a ToolsOptions.ToolOptions% path. The
 * constructor keeps the given ToolOptions instance before building the controls. The browse button
 * lets the user pick an XML setup file and writes its path both into the setup text box and into
 * that instance's Setup.
 */
using System;
using System.Drawing;

namespace LORREVEX.Options
{
	/// <summary>
	/// Options control of tool options
	/// </summary>
	public class ToolOptionsControl : Framework.Options.OptionsControl
	{
		#region Designer Code

		private System.ComponentModel.IContainer components = null;
		private Framework.Controls.LORREVEXCheckBox activeCheckBox;
		private System.Windows.Forms.Label toolLabel;
		private Framework.Controls.LORREVEXComboBox toolComboBox;
		private System.Windows.Forms.Label nameLabel;
		private Framework.Controls.LORREVEXTextBox nameTextBox;
		private System.Windows.Forms.Label instanceLabel;
		private Framework.Controls.LORREVEXTextBox instanceTextBox;
		private System.Windows.Forms.Label setupLabel;
		private Framework.Controls.LORREVEXTextBox setupTextBox;
		private System.Windows.Forms.Button fileOpenButton;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private Framework.Controls.LORREVEXCheckBox showSplashScreenCheckBox;
		private Framework.Controls.LORREVEXCheckBox hideOnStartupCheckBox;
		private Framework.Controls.LORREVEXCheckBox showInTaskBarCheckBox;
		private Framework.Controls.LORREVEXCheckBox topMostCheckBox;
		private Framework.Controls.LORREVEXCheckBox toolWindowCheckBox;
		private Framework.Controls.LORREVEXCheckBox hardwareActiveCheckBox;
		/// <summary>
		/// Set once in the constructor; the browse handler writes Setup into it.
		/// </summary>
		private readonly Framework.Options.ToolOptions toolOption;

		/// <summary>
		/// Free clean up resources
		/// </summary>
        protected override void Dispose(bool disposing)
        {
			// Child controls in Controls are released by the base call.
			if (disposing && ( components != null ))
			{
				components.Dispose();
            }

            base.Dispose(disposing);
        }

		/// <summary>
		///  Required method for designer support - don't modify
		/// </summary>
        private void InitializeComponent()
		{
			this.activeCheckBox = new LORREVEX.Framework.Controls.LORREVEXCheckBox();
			this.toolLabel = new System.Windows.Forms.Label();
			this.toolComboBox = new LORREVEX.Framework.Controls.LORREVEXComboBox();
			this.nameLabel = new System.Windows.Forms.Label();
			this.nameTextBox = new LORREVEX.Framework.Controls.LORREVEXTextBox();
			this.instanceLabel = new System.Windows.Forms.Label();
			this.instanceTextBox = new LORREVEX.Framework.Controls.LORREVEXTextBox();
			this.setupLabel = new System.Windows.Forms.Label();
			this.setupTextBox = new LORREVEX.Framework.Controls.LORREVEXTextBox();
			this.fileOpenButton = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.showSplashScreenCheckBox = new LORREVEX.Framework.Controls.LORREVEXCheckBox();
			this.hideOnStartupCheckBox = new LORREVEX.Framework.Controls.LORREVEXCheckBox();
			this.showInTaskBarCheckBox = new LORREVEX.Framework.Controls.LORREVEXCheckBox();
			this.topMostCheckBox = new LORREVEX.Framework.Controls.LORREVEXCheckBox();
			this.toolWindowCheckBox = new LORREVEX.Framework.Controls.LORREVEXCheckBox();
			this.hardwareActiveCheckBox = new LORREVEX.Framework.Controls.LORREVEXCheckBox();
			this.SuspendLayout();
			// 
			// activeCheckBox
			// 
			this.activeCheckBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
			this.activeCheckBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.activeCheckBox.AutoSize = true;
			this.activeCheckBox.DoubleValue = 0;
			this.activeCheckBox.Location = new System.Drawing.Point(80, 108);
			this.activeCheckBox.Name = "activeCheckBox";
			this.activeCheckBox.Persistent = false;
			this.activeCheckBox.SetEvent = null;
			this.activeCheckBox.SetString = null;
			this.activeCheckBox.SetValue = null;
			this.activeCheckBox.Size = new System.Drawing.Size(56, 17);
			this.activeCheckBox.StringValue = null;
			this.activeCheckBox.TabIndex = 159;
			this.activeCheckBox.Tag = "Checked:ToolsOptions.ToolOptions%.Active";
			this.activeCheckBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
			this.activeCheckBox.Text = "Active";
			this.activeCheckBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.activeCheckBox.UseVisualStyleBackColor = true;
			// 
			// toolLabel
			// 
			this.toolLabel.AutoSize = true;
			this.toolLabel.Location = new System.Drawing.Point(3, 31);
			this.toolLabel.Name = "toolLabel";
			this.toolLabel.Size = new System.Drawing.Size(28, 13);
			this.toolLabel.TabIndex = 161;
			this.toolLabel.Text = "Tool";
			// 
			// toolComboBox
			// 
			this.toolComboBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
			this.toolComboBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.toolComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.toolComboBox.DoubleValue = -1;
			this.toolComboBox.Items.AddRange(new object[] {
            "Asys",
            "AudioAnalyzer",
            "AudioSwitch",
            "BIOSMIDServer",
            "BoundaryScan",
            "Camtec",
            "CASCONGalaxy",
            "CASSpectrometer",
            "CFMS",
            "CognexVision",
            "DataManager",
            "Deditec",
            "EDIABAS",
            "EFlat",
            "HMIPanel",
            "HTTPLine",
            "Inic",
            "JLRRPCClientAPI",
            "LabelPrinter",
            "LayoutConstructor",
            "LeuzeControl",
            "LogicSimulator",
            "LVDSFrameGrabber",
            "LVDSLogger",
            "LvdsMax925960",
            "Mcdaq",
            "MeasDataExport",
            "MEPowerLab3",
            "MiniStat",
            "MMInterlock",
            "MSSQL2005",
            "MultiMeter",
            "Op510",
            "OrderManagement",
            "Pgs80",
            "PicoScope",
            "PowerSupply",
            "ReportManager",
            "ResourceControl",
            "Robotics",
            "SampleModul",
            "SAPME",
            "ScreeningBox",
            "SerialLine",
            "SerIO",
            "TeeLeFant",
            "Telnet",
            "TestSequencer",
            "ToolManager",
            "Ulc",
            "USBDemoBoard",
            "USBHub",
            "USBHub8",
            "USBTest",
            "USBThermometer"});
			this.toolComboBox.Location = new System.Drawing.Point(80, 29);
			this.toolComboBox.Name = "toolComboBox";
			this.toolComboBox.Persistent = false;
			this.toolComboBox.SetEvent = null;
			this.toolComboBox.SetString = null;
			this.toolComboBox.SetValue = null;
			this.toolComboBox.Size = new System.Drawing.Size(253, 21);
			this.toolComboBox.StringValue = "SerialLine";
			this.toolComboBox.TabIndex = 162;
			this.toolComboBox.Tag = "Text:ToolsOptions.ToolOptions%.Tool";
			this.toolComboBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
			this.toolComboBox.Text = "SerialLine";
			this.toolComboBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			// 
			// nameLabel
			// 
			this.nameLabel.AutoSize = true;
			this.nameLabel.Location = new System.Drawing.Point(3, 6);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(35, 13);
			this.nameLabel.TabIndex = 164;
			this.nameLabel.Text = "Name";
			// 
			// nameTextBox
			// 
			this.nameTextBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
			this.nameTextBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.nameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.nameTextBox.DoubleValue = 0;
			this.nameTextBox.Location = new System.Drawing.Point(80, 3);
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.Persistent = false;
			this.nameTextBox.SetEvent = null;
			this.nameTextBox.SetString = null;
			this.nameTextBox.SetValue = null;
			this.nameTextBox.Size = new System.Drawing.Size(253, 20);
			this.nameTextBox.StringValue = null;
			this.nameTextBox.TabIndex = 163;
			this.nameTextBox.Tag = "Text:ToolsOptions.ToolOptions%.ToolName";
			this.nameTextBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
			this.nameTextBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			// 
			// instanceLabel
			// 
			this.instanceLabel.AutoSize = true;
			this.instanceLabel.Location = new System.Drawing.Point(3, 59);
			this.instanceLabel.Name = "instanceLabel";
			this.instanceLabel.Size = new System.Drawing.Size(48, 13);
			this.instanceLabel.TabIndex = 166;
			this.instanceLabel.Text = "Instance";
			// 
			// instanceTextBox
			// 
			this.instanceTextBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
			this.instanceTextBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.instanceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.instanceTextBox.DoubleValue = 0;
			this.instanceTextBox.Location = new System.Drawing.Point(80, 56);
			this.instanceTextBox.Name = "instanceTextBox";
			this.instanceTextBox.Persistent = false;
			this.instanceTextBox.SetEvent = null;
			this.instanceTextBox.SetString = null;
			this.instanceTextBox.SetValue = null;
			this.instanceTextBox.Size = new System.Drawing.Size(253, 20);
			this.instanceTextBox.StringValue = null;
			this.instanceTextBox.TabIndex = 165;
			this.instanceTextBox.Tag = "Text:ToolsOptions.ToolOptions%.Instance";
			this.instanceTextBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
			this.instanceTextBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			// 
			// setupLabel
			// 
			this.setupLabel.AutoSize = true;
			this.setupLabel.Location = new System.Drawing.Point(3, 85);
			this.setupLabel.Name = "setupLabel";
			this.setupLabel.Size = new System.Drawing.Size(35, 13);
			this.setupLabel.TabIndex = 168;
			this.setupLabel.Text = "Setup";
			// 
			// setupTextBox
			// 
			this.setupTextBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
			this.setupTextBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.setupTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.setupTextBox.DoubleValue = 0;
			this.setupTextBox.Location = new System.Drawing.Point(80, 82);
			this.setupTextBox.Name = "setupTextBox";
			this.setupTextBox.Persistent = false;
			this.setupTextBox.SetEvent = null;
			this.setupTextBox.SetString = null;
			this.setupTextBox.SetValue = null;
			this.setupTextBox.Size = new System.Drawing.Size(223, 20);
			this.setupTextBox.StringValue = null;
			this.setupTextBox.TabIndex = 167;
			this.setupTextBox.Tag = "Text:ToolsOptions.ToolOptions%.Setup";
			this.setupTextBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
			this.setupTextBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			// 
			// fileOpenButton
			// 
			this.fileOpenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.fileOpenButton.Location = new System.Drawing.Point(309, 80);
			this.fileOpenButton.Name = "fileOpenButton";
			this.fileOpenButton.Size = new System.Drawing.Size(24, 23);
			this.fileOpenButton.TabIndex = 169;
			this.fileOpenButton.Text = "...";
			this.fileOpenButton.UseVisualStyleBackColor = true;
			this.fileOpenButton.Click += new System.EventHandler(this.FileOpenButtonClick);
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "XML-Files|*.xml";
			this.openFileDialog.Title = "Select setup file";
			// 
			// showSplashScreenCheckBox
			// 
			this.showSplashScreenCheckBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
			this.showSplashScreenCheckBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.showSplashScreenCheckBox.AutoSize = true;
			this.showSplashScreenCheckBox.DoubleValue = 0;
			this.showSplashScreenCheckBox.Location = new System.Drawing.Point(80, 154);
			this.showSplashScreenCheckBox.Name = "showSplashScreenCheckBox";
			this.showSplashScreenCheckBox.Persistent = false;
			this.showSplashScreenCheckBox.SetEvent = null;
			this.showSplashScreenCheckBox.SetString = null;
			this.showSplashScreenCheckBox.SetValue = null;
			this.showSplashScreenCheckBox.Size = new System.Drawing.Size(121, 17);
			this.showSplashScreenCheckBox.StringValue = null;
			this.showSplashScreenCheckBox.TabIndex = 170;
			this.showSplashScreenCheckBox.Tag = "Checked:ToolsOptions.ToolOptions%.ShowSplashScreen";
			this.showSplashScreenCheckBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
			this.showSplashScreenCheckBox.Text = "Show splash screen";
			this.showSplashScreenCheckBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.showSplashScreenCheckBox.UseVisualStyleBackColor = true;
			// 
			// hideOnStartupCheckBox
			// 
			this.hideOnStartupCheckBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
			this.hideOnStartupCheckBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.hideOnStartupCheckBox.AutoSize = true;
			this.hideOnStartupCheckBox.DoubleValue = 0;
			this.hideOnStartupCheckBox.Location = new System.Drawing.Point(80, 131);
			this.hideOnStartupCheckBox.Name = "hideOnStartupCheckBox";
			this.hideOnStartupCheckBox.Persistent = false;
			this.hideOnStartupCheckBox.SetEvent = null;
			this.hideOnStartupCheckBox.SetString = null;
			this.hideOnStartupCheckBox.SetValue = null;
			this.hideOnStartupCheckBox.Size = new System.Drawing.Size(98, 17);
			this.hideOnStartupCheckBox.StringValue = null;
			this.hideOnStartupCheckBox.TabIndex = 171;
			this.hideOnStartupCheckBox.Tag = "Checked:ToolsOptions.ToolOptions%.HideOnStartup";
			this.hideOnStartupCheckBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
			this.hideOnStartupCheckBox.Text = "Hide on startup";
			this.hideOnStartupCheckBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.hideOnStartupCheckBox.UseVisualStyleBackColor = true;
			// 
			// showInTaskBarCheckBox
			// 
			this.showInTaskBarCheckBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
			this.showInTaskBarCheckBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.showInTaskBarCheckBox.AutoSize = true;
			this.showInTaskBarCheckBox.DoubleValue = 0;
			this.showInTaskBarCheckBox.Location = new System.Drawing.Point(207, 108);
			this.showInTaskBarCheckBox.Name = "showInTaskBarCheckBox";
			this.showInTaskBarCheckBox.Persistent = false;
			this.showInTaskBarCheckBox.SetEvent = null;
			this.showInTaskBarCheckBox.SetString = null;
			this.showInTaskBarCheckBox.SetValue = null;
			this.showInTaskBarCheckBox.Size = new System.Drawing.Size(105, 17);
			this.showInTaskBarCheckBox.StringValue = null;
			this.showInTaskBarCheckBox.TabIndex = 172;
			this.showInTaskBarCheckBox.Tag = "Checked:ToolsOptions.ToolOptions%.ShowInTaskBar";
			this.showInTaskBarCheckBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
			this.showInTaskBarCheckBox.Text = "Show in task bar";
			this.showInTaskBarCheckBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.showInTaskBarCheckBox.UseVisualStyleBackColor = true;
			// 
			// topMostCheckBox
			// 
			this.topMostCheckBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
			this.topMostCheckBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.topMostCheckBox.AutoSize = true;
			this.topMostCheckBox.DoubleValue = 0;
			this.topMostCheckBox.Location = new System.Drawing.Point(207, 132);
			this.topMostCheckBox.Name = "topMostCheckBox";
			this.topMostCheckBox.Persistent = false;
			this.topMostCheckBox.SetEvent = null;
			this.topMostCheckBox.SetString = null;
			this.topMostCheckBox.SetValue = null;
			this.topMostCheckBox.Size = new System.Drawing.Size(70, 17);
			this.topMostCheckBox.StringValue = null;
			this.topMostCheckBox.TabIndex = 173;
			this.topMostCheckBox.Tag = "Checked:ToolsOptions.ToolOptions%.TopMost";
			this.topMostCheckBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
			this.topMostCheckBox.Text = "Top most";
			this.topMostCheckBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.topMostCheckBox.UseVisualStyleBackColor = true;
			// 
			// toolWindowCheckBox
			// 
			this.toolWindowCheckBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
			this.toolWindowCheckBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.toolWindowCheckBox.AutoSize = true;
			this.toolWindowCheckBox.DoubleValue = 0;
			this.toolWindowCheckBox.Location = new System.Drawing.Point(207, 155);
			this.toolWindowCheckBox.Name = "toolWindowCheckBox";
			this.toolWindowCheckBox.Persistent = false;
			this.toolWindowCheckBox.SetEvent = null;
			this.toolWindowCheckBox.SetString = null;
			this.toolWindowCheckBox.SetValue = null;
			this.toolWindowCheckBox.Size = new System.Drawing.Size(86, 17);
			this.toolWindowCheckBox.StringValue = null;
			this.toolWindowCheckBox.TabIndex = 174;
			this.toolWindowCheckBox.Tag = "Checked:ToolsOptions.ToolOptions%.ToolWindow";
			this.toolWindowCheckBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
			this.toolWindowCheckBox.Text = "Tool window";
			this.toolWindowCheckBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.toolWindowCheckBox.UseVisualStyleBackColor = true;
			// 
			// hardwareActiveCheckBox
			// 
			this.hardwareActiveCheckBox.AllowedTestMode = LORREVEX.Framework.Options.TestMode.None;
			this.hardwareActiveCheckBox.AllowedUserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.hardwareActiveCheckBox.AutoSize = true;
			this.hardwareActiveCheckBox.DoubleValue = 0;
			this.hardwareActiveCheckBox.Location = new System.Drawing.Point(80, 185);
			this.hardwareActiveCheckBox.Name = "hardwareActiveCheckBox";
			this.hardwareActiveCheckBox.Persistent = false;
			this.hardwareActiveCheckBox.SetEvent = null;
			this.hardwareActiveCheckBox.SetString = null;
			this.hardwareActiveCheckBox.SetValue = null;
			this.hardwareActiveCheckBox.Size = new System.Drawing.Size(104, 17);
			this.hardwareActiveCheckBox.StringValue = null;
			this.hardwareActiveCheckBox.TabIndex = 175;
			this.hardwareActiveCheckBox.Tag = "Checked:ToolsOptions.ToolOptions%.HardwareActive";
			this.hardwareActiveCheckBox.TestMode = LORREVEX.Framework.Options.TestMode.None;
			this.hardwareActiveCheckBox.Text = "Hardware active";
			this.hardwareActiveCheckBox.UserLevel = LORREVEX.Framework.Options.UserLevel.Operator;
			this.hardwareActiveCheckBox.UseVisualStyleBackColor = true;
			// 
			// ToolOptionsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.hardwareActiveCheckBox);
			this.Controls.Add(this.toolWindowCheckBox);
			this.Controls.Add(this.topMostCheckBox);
			this.Controls.Add(this.showInTaskBarCheckBox);
			this.Controls.Add(this.hideOnStartupCheckBox);
			this.Controls.Add(this.showSplashScreenCheckBox);
			this.Controls.Add(this.fileOpenButton);
			this.Controls.Add(this.setupLabel);
			this.Controls.Add(this.setupTextBox);
			this.Controls.Add(this.instanceLabel);
			this.Controls.Add(this.instanceTextBox);
			this.Controls.Add(this.nameLabel);
			this.Controls.Add(this.nameTextBox);
			this.Controls.Add(this.toolComboBox);
			this.Controls.Add(this.toolLabel);
			this.Controls.Add(this.activeCheckBox);
			this.Name = "ToolOptionsControl";
			this.Nodes = new string[] {
		"Tools"};
			this.Size = new System.Drawing.Size(342, 212);
			this.Title = "Tool";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion


		/// <summary>
		/// Initializes a new instance of the ToolOptionsControl class
		/// </summary>
        public ToolOptionsControl(Framework.Options.ToolOptions toolOption)
        {
            this.toolOption = toolOption;

			InitializeComponent();
        }

		private void FileOpenButtonClick(object sender, EventArgs e)
		{
			// Cancelling leaves both the text box and Setup unchanged.
			if (this.openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				setupTextBox.Text = openFileDialog.FileName;
				// Setup is assigned here directly, not only through the text box.
				toolOption.Setup = openFileDialog.FileName;
			}
		}
	}
}

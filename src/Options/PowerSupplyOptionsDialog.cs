/*
 * Builds the power supply options dialog from two pages, settings and communication. The settings
 * page is created first because the communication page receives it in its constructor. After both
 * pages are added, the settings page's channel count is set from the device type in the loaded
 * options. That step casts OptionsData to PowerSupplyOptionsData and throws for any other options
 * type.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Management;
using System.Windows.Forms;
using LORREVEX.Framework.Forms;
using LORREVEX.Framework.Options;

namespace LORREVEX.Options
{
    public class PowerSupplyOptionsDialog : OptionsDialog
    {
        public CommunicationOptionsControl CommunicationOptionsControl { get => communicationOptionsControl; private set => communicationOptionsControl = value; }
        private CommunicationOptionsControl communicationOptionsControl = null;
        public SettingsOptionsControl SettingsOptionsControl { get => settingsOptionsControl; private set => settingsOptionsControl = value; }
        private SettingsOptionsControl settingsOptionsControl = null;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        public PowerSupplyOptionsDialog(MainForm mainForm, string defaultFileName) :
            base(mainForm, defaultFileName)
        {
            // Sets only the dialog's size, scaling and position; the option pages are added in
            // InitializeDialog.
            InitializeComponent();
        }

        public override void InitializeDialog()
        {
            SettingsOptionsControl = new SettingsOptionsControl();
            AddOptionsControl(SettingsOptionsControl);

            // Must follow the settings page, whose instance is passed in.
            CommunicationOptionsControl = new CommunicationOptionsControl(SettingsOptionsControl);
            AddOptionsControl(CommunicationOptionsControl);

            // Set number of channels.
            SettingsOptionsControl.SetNumberChannels(((PowerSupplyOptionsData)OptionsData).DeviceType);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; everything else goes to base.Dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PowerSupplyOptionsDialog
            // 
            this.AutoScaleDimensions = new SizeF(6, 13);
            this.ClientSize = new Size(620, 325);
            this.Name = "PowerSupplyOptionsDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
        #endregion
    }
}

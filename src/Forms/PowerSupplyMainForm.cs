/*
 * Builds, and later tears down, the docked windows for one power supply, picked at run time from
 * the DeviceType text in the options. InitializeForms parses that text and lets one init method
 * per device type create three things: the communication line, the device object and the channel
 * count. It then creates, per channel and in this order, charts, settings windows, voltage and
 * current meters, and measurement windows. Each window is docked under its menu entry or under a
 * "Channel: n" sub-entry. Settings and measurements take the chart and meters of their own
 * channel, so those must already exist. The Open, Close and Reset menu items and the
 * virtual-interface events of the same names all go through OpenPort, ClosePort and Reset, and
 * DeinitializeForms may reset every channel before the public properties are emptied.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LORREVEX.Framework.Options;
using LORREVEX.Options;
using LORREVEX.Framework.Forms;

namespace LORREVEX.Forms
{
    /// <summary>
    /// Relies on members inherited from LicensedMainForm, such as Options, Logger, Trace,
    /// ScriptEngine, Program, AddDockForm, MergeMainMenus and IsInitialized; the public properties
    /// below hold whatever the last InitializeForms call built.
    /// </summary>
    public class PowerSupplyMainForm : LicensedMainForm
    {
        /// <summary>
        /// Second menu strip whose only top-level entry is "Power supply"; both constructors hand
        /// it to MergeMainMenus right after InitializeComponent has created it.
        /// </summary>
        private MenuStrip subMenuStrip;
        private ToolStripMenuItem powerSupplyToolStripMenuItem;
        /// <summary>
        /// Anchor passed to AddDockForm for the communication window; like Settings, Measurement,
        /// Voltage, Current and Chart it gets no Click handler, unlike Open, Close and Reset.
        /// </summary>
        private ToolStripMenuItem communicationToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private ToolStripMenuItem measurementToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem voltageToolStripMenuItem;
        private ToolStripMenuItem currentToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem closeToolStripMenuItem;
        private ToolStripMenuItem resetToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripSeparator toolStripMenuItem4;
        /// <summary>
        /// With one channel the chart window is docked on this item itself; with several,
        /// InitializeForms adds one "Channel: n" sub-item per chart and clears them again on the
        /// next initialization.
        /// </summary>
        private ToolStripMenuItem chartToolStripMenuItem;
        /// <summary>
        /// Set by casting the base Options in InitializeForms. The init methods write serial
        /// parameters into its CommunicationOptions and the name-sync code writes card names back
        /// into it, so these changes stay in the shared options object.
        /// </summary>
        private PowerSupplyOptionsData powerSupplyOptionsData;
        /// <summary>
        /// Channel count chosen by the device init method; it sizes every per-channel array.
        /// Because the voltage, current and name arrays in InitializeForms hold four entries, the
        /// code supports one to four channels.
        /// </summary>
        private int numberChannels;
        /// <summary>
        /// Device object; stays null when the switch matches no case or when an init method throws
        /// before assigning it, and Settings and Measurement are only built when it is set.
        /// </summary>
        private PowerSupply powerSupply;
        /// <summary>
        /// Per-channel arrays like this one are indexed 0 to numberChannels - 1 and hold one
        /// element in single-channel mode.
        /// </summary>
        private Settings[] settings;
        private Measurement[] measurements;
        private Line communication;
        private ScaledAnalogMeter[] voltageAnalogMeters;
        private ScaledAnalogMeter[] currentAnalogMeters;
        private Chart[] charts;
        /// <summary>
        /// Disposes the components container only when called with disposing true and the container
        /// is not null, then lets the base form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the sub menu: the Open, Close and Reset entries get Click handlers here, while
        /// the other entries only serve as anchors that InitializeForms passes to AddDockForm.
        /// Layout is suspended during setup and resumed at the end so the strip and the form are
        /// arranged once.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerSupplyMainForm));
            this.subMenuStrip = new System.Windows.Forms.MenuStrip();
            this.powerSupplyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.communicationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.measurementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.voltageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.currentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.chartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.subMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // subMenuStrip
            // 
            this.subMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.powerSupplyToolStripMenuItem});
            this.subMenuStrip.Location = new System.Drawing.Point(0, 24);
            this.subMenuStrip.Name = "subMenuStrip";
            this.subMenuStrip.Size = new System.Drawing.Size(280, 24);
            this.subMenuStrip.TabIndex = 5;
            this.subMenuStrip.Text = "menuStrip1";
            // 
            // powerSupplyToolStripMenuItem
            // 
            this.powerSupplyToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.communicationToolStripMenuItem,
            this.toolStripMenuItem1,
            this.openToolStripMenuItem,
            this.closeToolStripMenuItem,
            this.resetToolStripMenuItem,
            this.toolStripMenuItem3,
            this.settingsToolStripMenuItem,
            this.measurementToolStripMenuItem,
            this.toolStripMenuItem2,
            this.voltageToolStripMenuItem,
            this.currentToolStripMenuItem,
            this.toolStripMenuItem4,
            this.chartToolStripMenuItem});
            this.powerSupplyToolStripMenuItem.Name = "powerSupplyToolStripMenuItem";
            this.powerSupplyToolStripMenuItem.Size = new System.Drawing.Size(90, 20);
            this.powerSupplyToolStripMenuItem.Text = "Power supply";
            // 
            // communicationToolStripMenuItem
            // 
            this.communicationToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("communicationToolStripMenuItem.Image")));
            this.communicationToolStripMenuItem.Name = "communicationToolStripMenuItem";
            this.communicationToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.communicationToolStripMenuItem.Text = "Communication";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(158, 6);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.openToolStripMenuItem.Text = "Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.OpenToolStripMenuItemClick);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.closeToolStripMenuItem.Text = "Close";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.CloseToolStripMenuItemClick);
            // 
            // resetToolStripMenuItem
            // 
            this.resetToolStripMenuItem.Name = "resetToolStripMenuItem";
            this.resetToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.resetToolStripMenuItem.Text = "Reset";
            this.resetToolStripMenuItem.Click += new System.EventHandler(this.ResetToolStripMenuItemClick);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(158, 6);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("settingsToolStripMenuItem.Image")));
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.settingsToolStripMenuItem.Text = "Settings";
            // 
            // measurementToolStripMenuItem
            // 
            this.measurementToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("measurementToolStripMenuItem.Image")));
            this.measurementToolStripMenuItem.Name = "measurementToolStripMenuItem";
            this.measurementToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.measurementToolStripMenuItem.Text = "Measurement";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(158, 6);
            // 
            // voltageToolStripMenuItem
            // 
            this.voltageToolStripMenuItem.Name = "voltageToolStripMenuItem";
            this.voltageToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.voltageToolStripMenuItem.Text = "Voltage";
            // 
            // currentToolStripMenuItem
            // 
            this.currentToolStripMenuItem.Name = "currentToolStripMenuItem";
            this.currentToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.currentToolStripMenuItem.Text = "Current";
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(158, 6);
            // 
            // chartToolStripMenuItem
            // 
            this.chartToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("chartToolStripMenuItem.Image")));
            this.chartToolStripMenuItem.Name = "chartToolStripMenuItem";
            this.chartToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.chartToolStripMenuItem.Text = "Chart";
            // 
            // PowerSupplyMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(280, 286);
            this.Controls.Add(this.subMenuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PowerSupplyMainForm";
            this.ShowDocumentIcon = true;
            this.Controls.SetChildIndex(this.subMenuStrip, 0);
            this.subMenuStrip.ResumeLayout(false);
            this.subMenuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Public
        /// <summary>
        /// The setter is private, so only InitializeForms, the init methods and
        /// ClearPublicFormsProperties replace the device object.
        /// </summary>
        public PowerSupply PowerSupply
        {
            get { return powerSupply; }
            private set { powerSupply = value; }
        }

        /// <summary>
        /// Empty array, not null, after ClearPublicFormsProperties, and it stays empty when no
        /// device object was created.
        /// </summary>
        public Settings[] Settings
        {
            get { return settings; }
            private set { settings = value; }
        }

        /// <summary>
        /// Built after the meters, because each Measurement takes the voltage meter, current meter
        /// and chart with its own index.
        /// </summary>
        public Measurement[] Measurement
        {
            get { return measurements; }
            private set { measurements = value; }
        }

        /// <summary>
        /// Typed as Line but holds whichever transport the init method built (RS232, NIGPIB, IEC32,
        /// UserDefinedPowerSupplyLine or Line itself); null if none was created.
        /// </summary>
        public Line Communication
        {
            get { return communication; }
            private set { communication = value; }
        }

        /// <summary>
        /// Created for every channel even when PowerSupply is null, each starting at 0 V.
        /// </summary>
        public ScaledAnalogMeter[] VoltageAnalogMeter
        {
            get { return voltageAnalogMeters; }
            private set { voltageAnalogMeters = value; }
        }

        /// <summary>
        /// Filled exactly like VoltageAnalogMeter, starting at 0 A.
        /// </summary>
        public ScaledAnalogMeter[] CurrentAnalogMeter
        {
            get { return currentAnalogMeters; }
            private set { currentAnalogMeters = value; }
        }

        /// <summary>
        /// Filled first among the per-channel windows, since the Settings and Measurement
        /// constructors both take Chart[i].
        /// </summary>
        public Chart[] Chart
        {
            get { return charts; }
            private set { charts = value; }
        }

        #endregion Public      

        #region private
        /// <summary>
        /// Starts null; Dispose checks for null before disposing it.
        /// </summary>
        private IContainer components = null;

        #endregion private

        #region constructors and destructor
        /// <summary>
        /// ForceInitFastReportRunTime is set before InitializeComponent. MergeMainMenus must come
        /// after InitializeComponent because subMenuStrip only exists once that method has run.
        /// </summary>
        public PowerSupplyMainForm()
        {
            ForceInitFastReportRunTime = true;
            InitializeComponent();
            MergeMainMenus(subMenuStrip);
        }

        /// <summary>
        /// Same steps as the parameterless constructor; the base constructor receives program and
        /// runs before this body.
        /// </summary>
        public PowerSupplyMainForm(Framework.Program program)
            : base(program)
        {
            ForceInitFastReportRunTime = true;
            InitializeComponent();
            MergeMainMenus(subMenuStrip);
        }

        #endregion constructors and destructor

        #region methods

        /// <summary>
        /// Rebuilds every window from the current options. It clears the public properties, picks
        /// the transport and device, then builds charts, settings, meters and measurements in that
        /// order because later ones take earlier ones as arguments. Finally it wires the line
        /// events and applies AutoOpen and AutoReset.
        /// </summary>
        protected override void InitializeForms()
        {
            // Clearing first means that when anything below throws or is skipped, no property
            // still points at objects from a previous initialization.
            ClearPublicFormsProperties();

            // Throws InvalidCastException if the base Options is not a PowerSupplyOptionsData,
            // ending initialization before any window exists.
            powerSupplyOptionsData = (PowerSupplyOptionsData)Options;
            CheckHardwareGenerallyDisabled();
            // Copies the program-wide HardwareActive flag into the communication options before
            // any transport is constructed from them.
            powerSupplyOptionsData.CommunicationOptions.HardwareActive = Program.HardwareActive;

            // DeviceType       
            var powerSupplyType = (PowerSupplyType)Enum.Parse(typeof(PowerSupplyType), powerSupplyOptionsData.DeviceType.Replace("/", string.Empty).Replace(" ", string.Empty));
            // Every init method overwrites this value, so 1 only remains when the switch matches
            // no case.
            numberChannels = 1;

            // powerSupplyType comes from DeviceType with every "/" and space removed, parsed
            // case-sensitively. For example, "A / B via C" becomes "ABviaC", which must equal an
            // enum name exactly, or Enum.Parse throws ArgumentException and InitializeForms ends
            // there. There is no default case, so an enum value without a case leaves
            // Communication and PowerSupply null and only charts and meters get built.
            switch (powerSupplyType)
            {
                case PowerSupplyType.Toellner8805viaNI488:
                    // For device types with two transports, IsActive picks between the real
                    // transport and a plain Line built from the same CommunicationOptions; the
                    // same pattern repeats in the cases below that have an else branch.
                    if (powerSupplyOptionsData.CommunicationOptions.IsActive())
                    {
                        InitToellner8805ViaNI488();
                    }
                    else
                    {
                        InitToellner8805ViaLine();
                    }
                    break;

                case PowerSupplyType.Toellner887xviaRS232:
                    if (powerSupplyOptionsData.CommunicationOptions.IsActive())
                    {
                        InitToellner887XViaRS232();
                    }
                    else
                    {
                        InitToellner887XViaLine();
                    }
                    break;

                case PowerSupplyType.Toellner8952viaRS232:
                    if (powerSupplyOptionsData.CommunicationOptions.IsActive())
                    {
                        InitToellner8952ViaRS232();
                    }
                    else
                    {
                        InitToellner8952ViaLine();
                    }
                    break;

                // Like the other types with a single init method, this case builds its serial line
                // whether or not IsActive returns true.
                case PowerSupplyType.VellemanPS3005D:
                    InitVellemanPS3005D();
                    break;

                case PowerSupplyType.AgilentE3632AviaNI488:
                    if (powerSupplyOptionsData.CommunicationOptions.IsActive())
                    {
                        InitAgilentE3632AViaNI488();
                    }
                    else
                    {
                        InitAgilentE3632AViaLine();
                    }
                    break;

                case PowerSupplyType.AgilentE3632AviaIEC:
                    if (powerSupplyOptionsData.CommunicationOptions.IsActive())
                    {
                        InitAgilentE3632AViaIEC();
                    }
                    else
                    {
                        InitAgilentE3632AViaLine();
                    }
                    break;

                case PowerSupplyType.GossenSSP120240320viaRS232:
                    InitGossenSsp120240320ViaRs232();
                    break;

                case PowerSupplyType.AgilentE3632AviaRS232:
                    InitAgilentE3632AViaRs232();
                    break;

                case PowerSupplyType.AgilentE3640AviaRS232:
                    InitAgilentE3640AViaRs232();
                    break;

                case PowerSupplyType.AgilentE3634AviaNI488:
                    if (powerSupplyOptionsData.CommunicationOptions.IsActive())
                    {
                        InitAgilentE3634AViaNI488();
                    }
                    else
                    {
                        InitAgilentE3634AViaLine();
                    }
                    break;

                case PowerSupplyType.AgilentE3634AviaIEC:
                    if (powerSupplyOptionsData.CommunicationOptions.IsActive())
                    {
                        InitAgilentE3634AViaIEC();
                    }
                    else
                    {
                        InitAgilentE3634AViaLine();
                    }
                    break;

                case PowerSupplyType.AgilentE3634AviaRS232:
                    InitAgilentE3634AViaRs232();
                    break;

                case PowerSupplyType.AgilentN6700BviaNI488:
                    if (powerSupplyOptionsData.CommunicationOptions.IsActive())
                    {
                        InitAgilentN6700BviaNI488();
                    }
                    else
                    {
                        InitAgilentN6700BviaLine();
                    }
                    break;

                case PowerSupplyType.AgilentE3649AviaRS232:
                    InitAgilentE3649AViaRs232();
                    break;

                case PowerSupplyType.AgilentN6700BviaIEC:
                    if (powerSupplyOptionsData.CommunicationOptions.IsActive())
                    {
                        InitAgilentN6700BviaIEC();
                    }
                    else
                    {
                        InitAgilentN6700BviaLine();
                    }
                    break;

                case PowerSupplyType.LambdaviaRS232:
                    if (powerSupplyOptionsData.CommunicationOptions.IsActive())
                    {
                        InitLambdaViaRS232();
                    }
                    else
                    {
                        InitLambdaViaLine();
                    }
                    break;

                // This is the only case whose line and device object both receive the
                // ScriptEngine; it uses one channel.
                case PowerSupplyType.Userimplentedpowersupply:
                    InitUserDefinedPowerSupply();
                    break;
            }

            // ... Communication
            if (Communication != null)
            {
                // AddDockForm gets the top-level Communication item directly; the window is
                // skipped when the init method failed before creating a line.
                AddDockForm(Communication, communicationToolStripMenuItem);
            }

            #region charts
            // Sized only now because numberChannels is only known after the switch.
            Chart = new Chart[numberChannels];
            // Removes "Channel: n" sub-items left from an earlier initialization; without this,
            // each re-initialization would append another set.
            chartToolStripMenuItem.DropDownItems.Clear();

            // A single channel uses the single-channel ChartOptions and docks on the Chart menu
            // item itself rather than on a sub-item.
            if (numberChannels == 1)
            {
                Chart[0] = new Chart(Logger, Trace, powerSupplyOptionsData.ChartOptions, "Chart");
                AddDockForm(Chart[0], chartToolStripMenuItem);
            }
            else
            {
                for (var i = 0; i < numberChannels; i++)
                {
                    // Channel i uses ChartOptionsMultiChannel[i], while captions count from 1, so
                    // index 0 appears as "Chart Ch1" and "Channel: 1".
                    Chart[i] = new Chart(Logger, Trace, powerSupplyOptionsData.ChartOptionsMultiChannel[i], string.Format("Chart Ch{0}", i + 1));
                    ToolStripItem item = chartToolStripMenuItem.DropDownItems.Add(string.Format("Channel: {0}", i + 1));
                    AddDockForm(Chart[i], item);
                }
            }
            #endregion
            // ... PowerSupply
            decimal[] voltages;
            // Both arrays below are filled with exactly four entries for channels 0 to 3 and are
            // indexed by channel, which bounds the channel count this code handles at four.
            decimal[] currents;

            // Without a device object this whole block is skipped and Settings stays the empty
            // array from ClearPublicFormsProperties.
            if (PowerSupply != null)
            {
                voltages = new decimal[] {
                            powerSupplyOptionsData.SettingsOptions.Channel0Voltage,
                            powerSupplyOptionsData.SettingsOptions.Channel1Voltage,
                            powerSupplyOptionsData.SettingsOptions.Channel2Voltage,
                            powerSupplyOptionsData.SettingsOptions.Channel3Voltage
                            };
                currents = new[] {
                            powerSupplyOptionsData.SettingsOptions.Channel0Current,
                            powerSupplyOptionsData.SettingsOptions.Channel1Current,
                            powerSupplyOptionsData.SettingsOptions.Channel2Current,
                            powerSupplyOptionsData.SettingsOptions.Channel3Current
                            };

                #region settings
                // Clearing the menu sub-items here serves the same purpose as for the charts.
                Settings = new Settings[numberChannels];
                settingsToolStripMenuItem.DropDownItems.Clear();

                if (numberChannels == 1)
                {
                    // A non-empty SettingsName wins over CardName. For example, SettingsName ""
                    // with CardName "PSU" sets SettingsName to "PSU", while SettingsName "Bench"
                    // overwrites CardName with "Bench".
                    if (powerSupplyOptionsData.SettingsOptions.SettingsName == string.Empty)
                    {
                        powerSupplyOptionsData.SettingsOptions.SettingsName = powerSupplyOptionsData.SettingsOptions.CardName;
                    }
                    else
                    {
                        powerSupplyOptionsData.SettingsOptions.CardName = powerSupplyOptionsData.SettingsOptions.SettingsName;
                    }                    

                    // The single-channel path passes -1 as channel index and the channel 0 voltage
                    // and current, while the loop below passes i.
                    Settings[0] = new Settings(Logger, Trace, powerSupplyOptionsData.SettingsOptions, PowerSupply, Chart[0],
                                               -1, voltages[0], currents[0]);
                    AddDockForm(Settings[0], settingsToolStripMenuItem);
                }
                else
                {
                    // Per-channel names are read from four separate fields and follow the same
                    // rule as the single-channel name: an empty name is taken from that channel's
                    // CardName, and a non-empty one overwrites it.
                    string[] settingsName = new[]
                                    {
                                        powerSupplyOptionsData.SettingsOptions.Channel0SettingsName,
                                        powerSupplyOptionsData.SettingsOptions.Channel1SettingsName,
                                        powerSupplyOptionsData.SettingsOptions.Channel2SettingsName,
                                        powerSupplyOptionsData.SettingsOptions.Channel3SettingsName
                                    };

                    for (var i = 0; i < numberChannels; i++)
                    {
                        if (settingsName[i] == string.Empty)
                        {
                            settingsName[i] = powerSupplyOptionsData.SettingsOptionsMultiChannel[i].CardName;
                        }
                        else
                        {
                            powerSupplyOptionsData.SettingsOptionsMultiChannel[i].CardName = settingsName[i];
                        }

                        // These four switches are copied from the single-channel options into
                        // every channel, so any per-channel values for them are replaced on each
                        // initialization.
                        powerSupplyOptionsData.SettingsOptionsMultiChannel[i].Fan = powerSupplyOptionsData.SettingsOptions.Fan;
                        powerSupplyOptionsData.SettingsOptionsMultiChannel[i].Sense = powerSupplyOptionsData.SettingsOptions.Sense;
                        powerSupplyOptionsData.SettingsOptionsMultiChannel[i].AutoReset = powerSupplyOptionsData.SettingsOptions.AutoReset;
                        powerSupplyOptionsData.SettingsOptionsMultiChannel[i].AutoResetOnEnd = powerSupplyOptionsData.SettingsOptions.AutoResetOnEnd;

                        // Each channel's Settings, like its Measurement below, records in its own chart.
                        Settings[i] = new Settings(Logger, Trace, powerSupplyOptionsData.SettingsOptionsMultiChannel[i], PowerSupply, Chart[i],
                                                  i, voltages[i], currents[i]);
                        ToolStripItem item = settingsToolStripMenuItem.DropDownItems.Add(string.Format("Channel: {0}", i + 1));
                        AddDockForm(Settings[i], item);
                    }

                    // All four names are written back, including those of channels beyond
                    // numberChannels, which keep the values read above.
                    powerSupplyOptionsData.SettingsOptions.Channel0SettingsName = settingsName[0];
                    powerSupplyOptionsData.SettingsOptions.Channel1SettingsName = settingsName[1];
                    powerSupplyOptionsData.SettingsOptions.Channel2SettingsName = settingsName[2];
                    powerSupplyOptionsData.SettingsOptions.Channel3SettingsName = settingsName[3];


                    #region Power On Sync
                    // Each Settings gets every other Settings added to its power-on sync list,
                    // compared by reference. With 2 channels that is 2 additions; with 4 channels
                    // each gets the 3 others, 12 in total. This only happens on the multi-channel
                    // path.
                    if (PowerSupply.SyncPowerOn)
                    {
                        foreach (Settings setting in Settings)
                        {
                            foreach (Settings settingSync in Settings)
                            {
                                if (setting != settingSync)
                                {
                                    setting.AddToPowerOnSyncList(settingSync);
                                }
                            }
                        }
                    }
                    #endregion

                    #endregion                    
                }

                // Assign settings
                PowerSupply.Settings = Settings;
            }

            #region VoltageAnalogMeter
            // Meters are built whether or not a device exists, because Measurement below takes
            // them by channel index.
            VoltageAnalogMeter = new ScaledAnalogMeter[numberChannels];
            voltageToolStripMenuItem.DropDownItems.Clear();

            if (numberChannels == 1)
            {
                VoltageAnalogMeter[0] = new ScaledAnalogMeter(Logger, Trace, powerSupplyOptionsData.VoltageMeterOptions, "Voltage");
                AddDockForm(VoltageAnalogMeter[0], voltageToolStripMenuItem);
                VoltageAnalogMeter[0].SetCaption("Voltage");
                // Starts the meter at 0 with unit "V"; the current meters below do the same with
                // "A".
                VoltageAnalogMeter[0].SetValue(0, "V", true);
            }
            else
            {
                for (var i = 0; i < numberChannels; i++)
                {
                    VoltageAnalogMeter[i] = new ScaledAnalogMeter(Logger, Trace, powerSupplyOptionsData.VoltageMeterOptionsMultiChannel[i], string.Format("Voltage Ch{0}", i + 1));
                    ToolStripItem item = voltageToolStripMenuItem.DropDownItems.Add(string.Format("Channel: {0}", i + 1));
                    AddDockForm(VoltageAnalogMeter[i], item);
                    VoltageAnalogMeter[i].SetCaption(string.Format("Voltage Ch{0}", i + 1));
                    VoltageAnalogMeter[i].SetValue(0, "V", true);
                }
            }
            #endregion

            #region CurrentAnalogMeter
            // Mirrors the voltage meter block with CurrentMeterOptions and the unit "A".
            CurrentAnalogMeter = new ScaledAnalogMeter[numberChannels];
            currentToolStripMenuItem.DropDownItems.Clear();

            if (numberChannels == 1)
            {
                CurrentAnalogMeter[0] = new ScaledAnalogMeter(Logger, Trace, powerSupplyOptionsData.CurrentMeterOptions, "Current");
                AddDockForm(CurrentAnalogMeter[0], currentToolStripMenuItem);
                CurrentAnalogMeter[0].SetCaption("Current");
                CurrentAnalogMeter[0].SetValue(0, "A", true);
            }
            else
            {
                for (var i = 0; i < numberChannels; i++)
                {
                    CurrentAnalogMeter[i] = new ScaledAnalogMeter(Logger, Trace, powerSupplyOptionsData.CurrentMeterOptionsMultiChannel[i], string.Format("Current Ch{0}", i + 1));
                    ToolStripItem item = currentToolStripMenuItem.DropDownItems.Add(string.Format("Channel: {0}", i + 1));
                    AddDockForm(CurrentAnalogMeter[i], item);
                    CurrentAnalogMeter[i].SetCaption(string.Format("Current Ch{0}", i + 1));
                    CurrentAnalogMeter[i].SetValue(0, "A", true);
                }
            }
            #endregion

            // PowerSupply
            if (PowerSupply != null)
            {
                // Measurement comes last because it needs the voltage meter, current meter and
                // chart of its own channel, all created above.
                Measurement = new Measurement[numberChannels];
                measurementToolStripMenuItem.DropDownItems.Clear();

                if (numberChannels == 1)
                {
                    // Same name rule as for settings, but the name lives in
                    // SettingsOptions.MeasurementName and the card name in MeasurementOptions; a
                    // non-empty name overwrites the card name.
                    if (powerSupplyOptionsData.SettingsOptions.MeasurementName == string.Empty)
                    {
                        powerSupplyOptionsData.SettingsOptions.MeasurementName = powerSupplyOptionsData.MeasurementOptions.CardName;
                    }
                    else
                    {
                        powerSupplyOptionsData.MeasurementOptions.CardName = powerSupplyOptionsData.SettingsOptions.MeasurementName;
                    }

                    Measurement[0] = new Measurement(Logger, Trace, PowerSupply, powerSupplyOptionsData.MeasurementOptions,
                                                     VoltageAnalogMeter[0], CurrentAnalogMeter[0], Chart[0], -1);
                    AddDockForm(Measurement[0], measurementToolStripMenuItem);
                }
                else
                {
                    // Per-channel measurement names are stored in SettingsOptions, while their
                    // card names live in MeasurementOptionsMultiChannel[i].
                    string[] measurementName = new[]
                                    {
                                        powerSupplyOptionsData.SettingsOptions.Channel0MeasurementName,
                                        powerSupplyOptionsData.SettingsOptions.Channel1MeasurementName,
                                        powerSupplyOptionsData.SettingsOptions.Channel2MeasurementName,
                                        powerSupplyOptionsData.SettingsOptions.Channel3MeasurementName
                                    };

                    for (var i = 0; i < numberChannels; i++)
                    {
                        if (measurementName[i] == string.Empty)
                        {
                            measurementName[i] = powerSupplyOptionsData.MeasurementOptionsMultiChannel[i].CardName;
                        }
                        else
                        {
                            powerSupplyOptionsData.MeasurementOptionsMultiChannel[i].CardName = measurementName[i];
                        }

                        Measurement[i] = new Measurement(Logger, Trace, PowerSupply, powerSupplyOptionsData.MeasurementOptionsMultiChannel[i],
                                                           VoltageAnalogMeter[i], CurrentAnalogMeter[i], Chart[i], i);
                        ToolStripItem item = measurementToolStripMenuItem.DropDownItems.Add(string.Format("Channel: {0}", i + 1));
                        AddDockForm(Measurement[i], item);
                    }

                    // Writes all four names back, as for the settings names.
                    powerSupplyOptionsData.SettingsOptions.Channel0MeasurementName = measurementName[0];
                    powerSupplyOptionsData.SettingsOptions.Channel1MeasurementName = measurementName[1];
                    powerSupplyOptionsData.SettingsOptions.Channel2MeasurementName = measurementName[2];
                    powerSupplyOptionsData.SettingsOptions.Channel3MeasurementName = measurementName[3];
                }
            }

            // Handle communication events
            if (powerSupplyOptionsData.CommunicationOptions.IsActive() && Communication != null)
            {
                // Subscribes only when IsActive is true and a line exists; the handlers pass a
                // user open or close of the line on to the device object.
                Communication.OnUserOpen += CommunicationOnUserOpen;
                Communication.OnUserClose += CommunicationOnUserClose;
            }

            #region AutoOpen, AutoReset
            // This block does not open the port; when the line already reports open, it only calls
            // PowerSupply.OnOpen.
            if (powerSupplyOptionsData.CommunicationOptions.AutoOpen)
            {
                if (Communication != null && Communication.IsOpen())
                {
                    if (PowerSupply != null)
                    {
                        PowerSupply.OnOpen();
                    }
                }
            }

            // Runs after Settings and Measurement exist, since Reset walks those arrays; a closed
            // line logs an error instead of resetting.
            if (powerSupplyOptionsData.SettingsOptions.AutoReset && Communication != null)
            {
                if (Communication.IsOpen())
                {
                    Reset();
                }
                else
                {
                    Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, "Communication is closed. An automatic reset during startup is not possible.");
                }
            }
            #endregion            
        }

        /// <summary>
        /// Replaces every public property with null or an empty array. The arrays are empty rather
        /// than null, so loops such as the ones in Reset run zero times.
        /// </summary>
        private void ClearPublicFormsProperties()
        {
            PowerSupply = null;
            Settings = new Settings[0];
            Measurement = new Measurement[0];
            Communication = null;
            VoltageAnalogMeter = new ScaledAnalogMeter[0];
            CurrentAnalogMeter = new ScaledAnalogMeter[0];
            Chart = new Chart[0];
        }

        /// <summary>
        /// Reached through Communication.OnUserClose, subscribed in InitializeForms; does nothing
        /// when no device object was created.
        /// </summary>
        private void CommunicationOnUserClose(object sender, EventArgs e)
        {
            if (PowerSupply != null)
            {
                PowerSupply.OnClose();
            }
        }

        /// <summary>
        /// Reached through Communication.OnUserOpen; does nothing when no device object was
        /// created.
        /// </summary>
        private void CommunicationOnUserOpen(object sender, EventArgs e)
        {
            if (PowerSupply != null)
            {
                PowerSupply.OnOpen();
            }
        }     

        /// <summary>
        /// Serial init pattern shared by the methods below. Fixed port settings (9600 baud, no
        /// handshake, 8 data bits, one stop bit, even parity, 1000 ms timeouts, 4096-byte buffers)
        /// are written into the shared CommunicationOptions before RS232 is built from them,
        /// replacing any user values on every initialization.
        /// </summary>
        private void InitGossenSsp120240320ViaRs232()
        {
            numberChannels = 1;
            // The baud rate is stored as text, not as a number.
            powerSupplyOptionsData.CommunicationOptions.Baudrate = "9600";
            powerSupplyOptionsData.CommunicationOptions.Handshake = (int)System.IO.Ports.Handshake.None;
            powerSupplyOptionsData.CommunicationOptions.DataBits = 8;
            powerSupplyOptionsData.CommunicationOptions.StopBits = (int)System.IO.Ports.StopBits.One;
            powerSupplyOptionsData.CommunicationOptions.Partiy = (int)System.IO.Ports.Parity.Even;
            powerSupplyOptionsData.CommunicationOptions.ReadTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.WriteTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.ReadBufferSize = 4096;
            powerSupplyOptionsData.CommunicationOptions.WriteBufferSize = 4096;
            // Line terminator for this device; other init methods use "\r\n", "\r" or an empty
            // string.
            powerSupplyOptionsData.CommunicationOptions.EndOfString = "\n";
            Communication = new RS232(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1, ScriptEngine);
            PowerSupply = new Gossen_SSP_120_240_320(Communication);
        }

        private void InitAgilentE3634AViaRs232()
        {
            numberChannels = 1;
            powerSupplyOptionsData.CommunicationOptions.Baudrate = "9600";
            powerSupplyOptionsData.CommunicationOptions.Handshake = (int)System.IO.Ports.Handshake.None;
            powerSupplyOptionsData.CommunicationOptions.DataBits = 8;
            powerSupplyOptionsData.CommunicationOptions.StopBits = (int)System.IO.Ports.StopBits.One;
            powerSupplyOptionsData.CommunicationOptions.Partiy = (int)System.IO.Ports.Parity.Even;
            powerSupplyOptionsData.CommunicationOptions.ReadTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.WriteTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.ReadBufferSize = 4096;
            powerSupplyOptionsData.CommunicationOptions.WriteBufferSize = 4096;
            powerSupplyOptionsData.CommunicationOptions.EndOfString = "\n";
            Communication = new RS232(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1, ScriptEngine);
            // The serial and Line variants pass true as the second constructor argument, the GPIB
            // and IEC variants of the same class pass false.
            PowerSupply = new AgilentE3634A(Communication, true);
        }

        private void InitAgilentE3632AViaRs232()
        {
            numberChannels = 1;
            powerSupplyOptionsData.CommunicationOptions.Baudrate = "9600";
            powerSupplyOptionsData.CommunicationOptions.Handshake = (int)System.IO.Ports.Handshake.None;
            powerSupplyOptionsData.CommunicationOptions.DataBits = 8;
            powerSupplyOptionsData.CommunicationOptions.StopBits = (int)System.IO.Ports.StopBits.One;
            powerSupplyOptionsData.CommunicationOptions.Partiy = (int)System.IO.Ports.Parity.Even;
            powerSupplyOptionsData.CommunicationOptions.ReadTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.WriteTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.ReadBufferSize = 4096;
            powerSupplyOptionsData.CommunicationOptions.WriteBufferSize = 4096;
            powerSupplyOptionsData.CommunicationOptions.EndOfString = "\n";
            Communication = new RS232(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1, ScriptEngine);
            PowerSupply = new AgilentE3632A(Communication, true);
        }

        private void InitAgilentE3640AViaRs232()
        {
            numberChannels = 1;
            powerSupplyOptionsData.CommunicationOptions.Baudrate = "9600";
            powerSupplyOptionsData.CommunicationOptions.Handshake = (int)System.IO.Ports.Handshake.None;
            powerSupplyOptionsData.CommunicationOptions.DataBits = 8;
            powerSupplyOptionsData.CommunicationOptions.StopBits = (int)System.IO.Ports.StopBits.One;
            powerSupplyOptionsData.CommunicationOptions.Partiy = (int)System.IO.Ports.Parity.Even;
            powerSupplyOptionsData.CommunicationOptions.ReadTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.WriteTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.ReadBufferSize = 4096;
            powerSupplyOptionsData.CommunicationOptions.WriteBufferSize = 4096;
            powerSupplyOptionsData.CommunicationOptions.EndOfString = "\n";
            Communication = new RS232(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1, ScriptEngine);
            PowerSupply = new AgilentE3640A(Communication, true);
        }

        private void InitAgilentE3649AViaRs232()
        {
            // Two channels, so InitializeForms takes the multi-channel paths and uses the Channel0
            // and Channel1 options.
            numberChannels = 2;
            powerSupplyOptionsData.CommunicationOptions.Baudrate = "9600";
            powerSupplyOptionsData.CommunicationOptions.Handshake = (int)System.IO.Ports.Handshake.None;
            powerSupplyOptionsData.CommunicationOptions.DataBits = 8;
            powerSupplyOptionsData.CommunicationOptions.StopBits = (int)System.IO.Ports.StopBits.One;
            powerSupplyOptionsData.CommunicationOptions.Partiy = (int)System.IO.Ports.Parity.Even;
            powerSupplyOptionsData.CommunicationOptions.ReadTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.WriteTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.ReadBufferSize = 4096;
            powerSupplyOptionsData.CommunicationOptions.WriteBufferSize = 4096;
            powerSupplyOptionsData.CommunicationOptions.EndOfString = "\n";
            Communication = new RS232(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1, ScriptEngine);
            PowerSupply = new AgilentE3649A(Communication, true);
        }

        private void InitVellemanPS3005D()
        {
            // Settings Voltage/Current sind in Settings for NumberChannels hinterlegt aber
            // programmablauf geht nicht auf unterschiedliche channel ein.
            numberChannels = 1;
            powerSupplyOptionsData.CommunicationOptions.Baudrate = "9600";
            powerSupplyOptionsData.CommunicationOptions.Handshake = (int)System.IO.Ports.Handshake.None;
            powerSupplyOptionsData.CommunicationOptions.DataBits = 8;
            powerSupplyOptionsData.CommunicationOptions.StopBits = (int)System.IO.Ports.StopBits.One;
            powerSupplyOptionsData.CommunicationOptions.Partiy = (int)System.IO.Ports.Parity.Even;
            powerSupplyOptionsData.CommunicationOptions.ReadTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.WriteTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.ReadBufferSize = 4096;
            powerSupplyOptionsData.CommunicationOptions.WriteBufferSize = 4096;
            // Unlike the other serial devices, no line terminator is set.
            powerSupplyOptionsData.CommunicationOptions.EndOfString = string.Empty;
            Communication = new RS232(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1, ScriptEngine);
            PowerSupply = new VellemanPS3005D(Communication);
        }

        private void InitToellner887XViaRS232()
        {
            numberChannels = 1;
            // The baud rate comes from PowerSupplyOptionsData.Baudrate instead of a fixed value,
            // and the handshake is RequestToSendXOnXOff; the method below does the same.
            powerSupplyOptionsData.CommunicationOptions.Baudrate = powerSupplyOptionsData.Baudrate;
            powerSupplyOptionsData.CommunicationOptions.Handshake = (int)System.IO.Ports.Handshake.RequestToSendXOnXOff;
            powerSupplyOptionsData.CommunicationOptions.DataBits = 8;
            powerSupplyOptionsData.CommunicationOptions.StopBits = (int)System.IO.Ports.StopBits.One;
            powerSupplyOptionsData.CommunicationOptions.Partiy = (int)System.IO.Ports.Parity.Even;
            powerSupplyOptionsData.CommunicationOptions.ReadTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.WriteTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.ReadBufferSize = 4096;
            powerSupplyOptionsData.CommunicationOptions.WriteBufferSize = 4096;
            // This device and the next one use "\r\n" as terminator.
            powerSupplyOptionsData.CommunicationOptions.EndOfString = "\r\n";
            Communication = new RS232(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1, ScriptEngine);
            PowerSupply = new Toellner887x(Communication);
        }

        private void InitToellner8952ViaRS232()
        {
            // Two channels, so the multi-channel paths are used.
            numberChannels = 2;
            powerSupplyOptionsData.CommunicationOptions.Baudrate = powerSupplyOptionsData.Baudrate;
            powerSupplyOptionsData.CommunicationOptions.Handshake = (int)System.IO.Ports.Handshake.RequestToSendXOnXOff;
            powerSupplyOptionsData.CommunicationOptions.DataBits = 8;
            powerSupplyOptionsData.CommunicationOptions.StopBits = (int)System.IO.Ports.StopBits.One;
            powerSupplyOptionsData.CommunicationOptions.Partiy = (int)System.IO.Ports.Parity.Even;
            powerSupplyOptionsData.CommunicationOptions.ReadTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.WriteTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.ReadBufferSize = 4096;
            powerSupplyOptionsData.CommunicationOptions.WriteBufferSize = 4096;
            powerSupplyOptionsData.CommunicationOptions.EndOfString = "\r\n";
            Communication = new RS232(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1, ScriptEngine);
            PowerSupply = new Toellner8952(Communication);
        }

        private void InitLambdaViaRS232()
        {
            numberChannels = 1;
            powerSupplyOptionsData.CommunicationOptions.Baudrate = powerSupplyOptionsData.Baudrate;
            powerSupplyOptionsData.CommunicationOptions.Handshake = (int)System.IO.Ports.Handshake.None;
            powerSupplyOptionsData.CommunicationOptions.DataBits = 8;
            powerSupplyOptionsData.CommunicationOptions.StopBits = (int)System.IO.Ports.StopBits.One;
            powerSupplyOptionsData.CommunicationOptions.Partiy = (int)System.IO.Ports.Parity.Even;
            powerSupplyOptionsData.CommunicationOptions.ReadTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.WriteTimeout = 1000;
            powerSupplyOptionsData.CommunicationOptions.ReadBufferSize = 4096;
            powerSupplyOptionsData.CommunicationOptions.WriteBufferSize = 4096;
            // This device uses a single carriage return as terminator.
            powerSupplyOptionsData.CommunicationOptions.EndOfString = "\r";
            Communication = new RS232(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1, ScriptEngine);
            // The device object also receives NumberParallelDevices from SettingsOptions.
            PowerSupply = new Lambda(Communication, powerSupplyOptionsData.SettingsOptions.NumberParallelDevices);
        }

        /// <summary>
        /// If any step throws, the error and its stack trace are logged and InitializeForms carries
        /// on. numberChannels is already set by then, Communication may be set, and PowerSupply
        /// stays null when the failure came before its assignment.
        /// </summary>
        private void InitToellner8805ViaNI488()
        {
            try
            {
                numberChannels = 1;
                NationalInstruments.NI4882.GpibStatus dummy = new NationalInstruments.NI4882.GpibStatus();
                dummy.ToString();
                Communication = new NIGPIB(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1);
                PowerSupply = new Toellner8805(Communication);
            }
            catch (Exception e)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, e.StackTrace);
            }
        }

        /// <summary>
        /// Four channels, the most the per-channel arrays in InitializeForms allow; because
        /// numberChannels is set first, four charts and four pairs of meters are built even if the
        /// line or device constructor throws.
        /// </summary>
        private void InitAgilentN6700BviaNI488()
        {
            try
            {
                numberChannels = 4;
                NationalInstruments.NI4882.GpibStatus dummy = new NationalInstruments.NI4882.GpibStatus();
                dummy.ToString();
                Communication = new NIGPIB(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1);
                PowerSupply = new AgilentN6700B(Communication);
            }
            catch (Exception e)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, e.StackTrace);
            }
        }

        /// <summary>
        /// A Line is built from CommunicationOptions as they are, with no serial parameters written
        /// first.
        /// </summary>
        private void InitAgilentN6700BviaLine()
        {
            try
            {
                numberChannels = 4;
                Communication = new Line(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1);
                PowerSupply = new AgilentN6700B(Communication);
            }
            catch (Exception e)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, e.StackTrace);
            }
        }

        private void InitAgilentE3634AViaNI488()
        {
            try
            {
                numberChannels = 1;
                NationalInstruments.NI4882.GpibStatus dummy = new NationalInstruments.NI4882.GpibStatus();
                dummy.ToString();
                Communication = new NIGPIB(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1);
                PowerSupply = new AgilentE3634A(Communication, false);
            }
            catch (Exception e)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, e.StackTrace);
            }
        }

        private void InitAgilentE3632AViaNI488()
        {
            try
            {
                numberChannels = 1;
                NationalInstruments.NI4882.GpibStatus dummy = new NationalInstruments.NI4882.GpibStatus();
                dummy.ToString();
                Communication = new NIGPIB(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1);
                PowerSupply = new AgilentE3632A(Communication, false);
            }
            catch (Exception e)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, e.StackTrace);
            }
        }

        /// <summary>
        /// IEC variants copy PrimaryAddress into PortNumber before IEC32 is constructed, so the
        /// line is built with the primary address as its port number, and the copy stays in the
        /// options.
        /// </summary>
        private void InitAgilentN6700BviaIEC()
        {
            try
            {
                numberChannels = 4;
                powerSupplyOptionsData.CommunicationOptions.PortNumber = powerSupplyOptionsData.CommunicationOptions.PrimaryAddress;
                Communication = new IEC32(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1);
                PowerSupply = new AgilentN6700B(Communication);
            }
            catch (Exception e)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, e.StackTrace);
            }
        }

        private void InitAgilentE3634AViaIEC()
        {
            try
            {
                numberChannels = 1;
                powerSupplyOptionsData.CommunicationOptions.PortNumber = powerSupplyOptionsData.CommunicationOptions.PrimaryAddress;
                Communication = new IEC32(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1);
                PowerSupply = new AgilentE3634A(Communication, false);
            }
            catch (Exception e)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, e.StackTrace);
            }
        }

        private void InitAgilentE3632AViaIEC()
        {
            try
            {
                numberChannels = 1;
                powerSupplyOptionsData.CommunicationOptions.PortNumber = powerSupplyOptionsData.CommunicationOptions.PrimaryAddress;
                Communication = new IEC32(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1);
                PowerSupply = new AgilentE3632A(Communication, false);
            }
            catch (Exception e)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, e.StackTrace);
            }
        }

        private void InitToellner8805ViaLine()
        {
            try
            {
                numberChannels = 1;
                Communication = new Line(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1);
                PowerSupply = new Toellner8805(Communication);
            }
            catch (Exception e)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, e.StackTrace);
            }
        }

        private void InitToellner887XViaLine()
        {
            try
            {
                numberChannels = 1;
                Communication = new Line(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1);
                PowerSupply = new Toellner887x(Communication);
            }
            catch (Exception e)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, e.StackTrace);
            }
        }

        private void InitToellner8952ViaLine()
        {
            try
            {
                numberChannels = 2;
                Communication = new Line(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1);
                PowerSupply = new Toellner8952(Communication);
            }
            catch (Exception e)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, e.StackTrace);
            }
        }

        private void InitAgilentE3634AViaLine()
        {
            try
            {
                numberChannels = 1;
                Communication = new Line(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1);
                PowerSupply = new AgilentE3634A(Communication, true);
            }
            catch (Exception e)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, e.StackTrace);
            }
        }

        private void InitAgilentE3632AViaLine()
        {
            try
            {
                numberChannels = 1;
                Communication = new Line(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1);
                PowerSupply = new AgilentE3632A(Communication, true);
            }
            catch (Exception e)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, e.StackTrace);
            }
        }

        /// <summary>
        /// Both the line and the device object receive the ScriptEngine.
        /// </summary>
        private void InitUserDefinedPowerSupply()
        {
            try
            {
                numberChannels = 1;
                Communication = new UserDefinedPowerSupplyLine(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1, ScriptEngine);
                PowerSupply = new UserDefinedPowerSupply(Communication, ScriptEngine);
            }
            catch (Exception e)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, e.StackTrace);
            }
        }

        private void InitLambdaViaLine()
        {
            try
            {
                numberChannels = 1;
                Communication = new Line(Logger, Trace, "Communication", powerSupplyOptionsData.CommunicationOptions, -1);
                PowerSupply = new Lambda(Communication, powerSupplyOptionsData.SettingsOptions.NumberParallelDevices);
            }
            catch (Exception e)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, e);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, e.StackTrace);
            }
        }

        /// <summary>
        /// Exceptions from opening are logged with message and stack trace instead of leaving the
        /// menu's Click event.
        /// </summary>
        private void OpenToolStripMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                OpenPort();
            }
            catch (Exception ex)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, ex);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, ex.StackTrace);
            }
        }

        /// <summary>
        /// Shared by the Open menu item and SetEvent("Open"). It does nothing when IsActive is
        /// false or no line exists, and OnOpen runs only if OpenPort(false) returns without
        /// throwing.
        /// </summary>
        private void OpenPort()
        {
            if (powerSupplyOptionsData.CommunicationOptions.IsActive() && Communication != null)
            {
                // If this throws, PowerSupply.OnOpen is skipped and the exception reaches the
                // caller, which logs it when the call came from the menu.
                Communication.OpenPort(false);

                if (PowerSupply != null)
                {
                    PowerSupply.OnOpen();
                }
            }
        }

        private void CloseToolStripMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                ClosePort();
            }
            catch (Exception ex)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, ex);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, ex.StackTrace);
            }
        }

        /// <summary>
        /// Mirror of OpenPort, shared by the Close menu item and SetEvent("Close"); OnClose runs
        /// only after ClosePort returns without throwing.
        /// </summary>
        private void ClosePort()
        {
            if (powerSupplyOptionsData.CommunicationOptions.IsActive() && Communication != null)
            {
                Communication.ClosePort();

                if (PowerSupply != null)
                {
                    PowerSupply.OnClose();
                }
            }
        }

        /// <summary>
        /// Same logging as the Open and Close handlers, applied to Reset.
        /// </summary>
        private void ResetToolStripMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                Reset();
            }
            catch (Exception ex)
            {
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, ex);
                Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, ex.StackTrace);
            }

        }


        #region AutoReset OnEnd

        /// <summary>
        /// Resets before clearing, because Reset walks Settings and Measurement, which
        /// ClearPublicFormsProperties replaces with empty arrays. The base method runs whether or
        /// not this form was initialized.
        /// </summary>
        protected override void DeinitializeForms()
        {
            if (IsInitialized)
            {
                if (powerSupplyOptionsData.SettingsOptions.AutoResetOnEnd)
                {
                    Reset();
                }

                ClearPublicFormsProperties();
            }            

            base.DeinitializeForms();
        }

        /// <summary>
        /// Resets every Settings first, then every Measurement; each call has its own try, so one
        /// failing channel is logged and the rest still reset. Empty arrays from
        /// ClearPublicFormsProperties make both loops run zero times.
        /// </summary>
        private void Reset()
        {
            if (Settings != null)
            {
                foreach (Settings setting in Settings)
                {
                    try
                    {
                        setting.Reset();
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, ex);
                        Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, ex.StackTrace);
                    }
                }
            }

            // Runs even when a settings reset above failed, since those exceptions were caught per
            // item.
            if (Measurement != null)
            {
                foreach (Measurement measurement in Measurement)
                {
                    try
                    {
                        measurement.Reset();
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(GetType().ToString(), Framework.Options.LogLevel.Error, ex);
                        Logger.Log(GetType().ToString(), Framework.Options.LogLevel.ErrorTrace, ex.StackTrace);
                    }
                }
            }
        }
        #endregion
        #endregion

        #region Virtual interface
        /// <summary>
        /// Returns the base count plus 1 when name is "Open", "Close" or "Reset", compared
        /// case-sensitively. When query is true it only counts; for example, "Reset" with query
        /// true and a base result of 0 returns 1 without resetting, while query false returns 1 and
        /// runs Reset.
        /// </summary>
        protected override int SetEvent(string name, bool query, bool store)
        {
            int name_count = base.SetEvent(name, query, store);

            if (name == "Open")
            {
                name_count++;
                if (!query)
                {
                    OpenPort();
                }
            }
            else if (name == "Close")
            {
                name_count++;
                if (!query)
                {
                    ClosePort();
                }
            }
            else if (name == "Reset")
            {
                name_count++;
                if (!query)
                {
                    Reset();
                }
            }

            return name_count;
        }

        /// <summary>
        /// Registers the three names SetEvent handles; they must match the strings compared there
        /// exactly.
        /// </summary>
        public override void RegisterVirtualInterface()
        {
            base.RegisterVirtualInterface();

            RegisterVirtualInterfaceName("Open");
            RegisterVirtualInterfaceName("Close");
            RegisterVirtualInterfaceName("Reset");
        }
        #endregion
    }
}

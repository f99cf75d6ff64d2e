/*
 * Exercises the cards of the main form (settings, measurement, meters and charts) through their
 * named controls. Each test runs on a fresh App and, where a device is needed, on a simulated
 * instrument at the next free port. Set points go in through AnalogOutputControl values and
 * buttons, and the results are read back from chart options, meter text boxes, card parameters and
 * the log file. One test starts a second App on the same data folder to check what the saved setup
 * keeps.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using LORREVEX.Framework.Visualization;
using LORREVEX.Options;
using Xunit;

namespace PowerSupply.Tests
{
    public class CardTests
    {
        /// <summary>
        /// Every test in this class reaches a settings card's voltage set point through this
        /// control.
        /// </summary>
        private static AnalogOutputControl Voltage(LORREVEX.Forms.Settings settings)
        {
            return Ui.Find<AnalogOutputControl>(settings, "voltageAnalogOutputControl");
        }

        [Fact]
        public void CyclicMeasurementReachesMetersAndChartAndIsKeptWithTheSetup()
        {
            int port = SimulatedInstrument.NextPort();
            string dataPath;
            // The instrument is started before the App so that the Open menu command below finds
            // it listening on the port.
            using (SimulatedInstrument.OnComPort("Toellner887x", port))
            {
                using (App app = new App(DeviceTests.Setup("Toellner 887x via RS232", port)))
                {
                    // Kept so that the second App below starts on the same folder and loads the
                    // setup the first one left there.
                    dataPath = app.DataPath;
                    Ui.Menu(app.MainForm, "Power supply", "Open").PerformClick();
                    Voltage(app.MainForm.Settings[0]).Value = 4;
                    Ui.Find<AnalogOutputControl>(app.MainForm.Settings[0], "currentAnalogOutputControl").Value = 1;
                    Ui.Press(app.MainForm.Settings[0], "powerOnButton");
                    app.MainForm.Measurement[0].Show(app.MainForm.DockPanel, app.MainForm.Measurement[0].DockState);
                    Ui.Find<CheckBox>(app.MainForm.Measurement[0], "autoReadCheckBox").Checked = true;
                    // DoEvents keeps this thread's message queue running, so queued work such as
                    // timer ticks can run during the 2.5 s wait. The test expects auto read to add
                    // at least two voltage points in that time.
                    DateTime end = DateTime.Now.AddSeconds(2.5);
                    while (DateTime.Now < end)
                    {
                        Application.DoEvents();
                    }

                    Assert.True(app.MainForm.Chart[0].Options().VoltageDataPoints.Count >= 2);
                    // The set point is 4 V with a 1 A limit. The meter is expected to show 0.4000
                    // A, below that limit, so the current shown is not the set point.
                    Assert.Equal("4.0000 V", Ui.Find<TextBox>(app.MainForm.VoltageAnalogMeter[0], "valueTextBox").Text);
                    Assert.Equal("0.4000 A", Ui.Find<TextBox>(app.MainForm.CurrentAnalogMeter[0], "valueTextBox").Text);
                }
                // A null setup writes no Setup.xml. The form therefore starts from what the first
                // App saved: the last chart points (4 V, 0.4 A, aim 4 V) and a checked auto read
                // box.
                using (App app = new App(null, dataPath))
                {
                    ChartOptions chart = app.MainForm.Chart[0].Options();
                    Assert.Equal(4.0, chart.VoltageDataPoints.Last().Value, 3);
                    Assert.Equal(0.4, chart.CurrentDataPoints.Last().Value, 3);
                    Assert.Equal(4.0, chart.AimVoltageDataPoints.Last().Value, 3);
                    Assert.True(Ui.Find<CheckBox>(app.MainForm.Measurement[0], "autoReadCheckBox").Checked);
                    // Reset on the measurement card must clear auto read again.
                    app.MainForm.Measurement[0].Reset();
                    Assert.False(Ui.Find<CheckBox>(app.MainForm.Measurement[0], "autoReadCheckBox").Checked);
                }
            }
        }

        [Fact]
        public void MeterFollowsAutoScaleAndAFixedScaleFactor()
        {
            using (App app = new App())
            {
                var meter = app.MainForm.VoltageAnalogMeter[0];
                TextBox text = Ui.Find<TextBox>(meter, "valueTextBox");
                // With auto scale on, 12 V is shown in volts with four decimals.
                meter.SetValue(12, "V", true);
                Assert.Equal("12.0000 V", text.Text);

                // Fixing the scale factor index at 2 puts 12 V out of range, which is shown as
                // overflow, while 0.05 V is shown as 50.0000 mV. The card parameter then records
                // factor 2 with auto scale off.
                app.MainForm.VirtualSetValue("Voltage.ScaleFactorIndex", "2", false, false);
                Assert.Equal("overflow", text.Text);
                meter.SetValue(0.05, "V", true);
                Assert.Equal("50.0000 mV", text.Text);
                Assert.Equal(2, ((MeterOptions)meter.CardParameter).Factor);
                Assert.False(((MeterOptions)meter.CardParameter).Auto);
            }
        }

        [Fact]
        public void LimitsAreTheLowerOfOptionsAndDevice()
        {
            // The options allow 200 V and 5 A, yet the voltage control is expected to stop at 30,
            // so for voltage the device's limit is the lower one. Current stays at the options' 5.
            PowerSupplyOptionsData options = new PowerSupplyOptionsData { DeviceType = "Agilent E3632A via RS232" };
            options.SettingsOptions.Channel0Voltage = 200;
            options.SettingsOptions.Channel0Current = 5;
            using (App app = new App(options.SaveToString()))
            {
                var settings = app.MainForm.Settings[0];
                Assert.Equal(30m, Voltage(settings).Maximum);
                Assert.Equal(5m, Ui.Find<AnalogOutputControl>(settings, "currentAnalogOutputControl").Maximum);
                // SetLimits(12, 100) lowers the voltage maximum to 12 but leaves current at 5, the
                // lower of 100 and 5. A virtual set of 13 V must then be rejected with
                // ArgumentOutOfRangeException.
                settings.SetLimits(12, 100);
                Assert.Equal(12m, Voltage(settings).Maximum);
                Assert.Equal(5m, Ui.Find<AnalogOutputControl>(settings, "currentAnalogOutputControl").Maximum);
                Assert.Throws<ArgumentOutOfRangeException>(() => app.MainForm.VirtualSetValue("Settings.Voltage", "13", false, false));
            }
        }

        [Fact]
        public void SavedSetPointOutOfRangeStartsAtZero()
        {
            PowerSupplyOptionsData options = new PowerSupplyOptionsData();
            // A saved set point of 50 V for the default device type is expected to be out of
            // range. The control starts at 0 and a CriticalWarning entry appears in the log.
            options.SettingsOptions.Voltage = 50;
            using (App app = new App(options.SaveToString()))
            {
                Assert.Equal(0m, Voltage(app.MainForm.Settings[0]).Value);
                Assert.Contains("\tCriticalWarning\t", app.Log);
            }
        }

        [Fact]
        public void ResetDoesNotDriveTheHalfResetChannel()
        {
            using (App app = new App())
            {
                var settings = app.MainForm.Settings[0];
                Voltage(settings).Value = 5;
                // Counted before Reset so the test can check that Reset adds exactly one aim
                // point, at 0 V, and writes 0 back to the card options.
                int points = app.MainForm.Chart[0].Options().AimVoltageDataPoints.Count;
                settings.Reset();
                Assert.Equal(points + 1, app.MainForm.Chart[0].Options().AimVoltageDataPoints.Count);
                Assert.Equal(0.0, app.MainForm.Chart[0].AimVoltage());
                Assert.Equal(0.0, ((SettingsOptions)settings.CardParameter).Voltage);
            }
        }

        [Fact]
        public void SyncedChannelsSwitchTogetherEachInItsOwnChart()
        {
            // This device type yields two settings cards. Power on in card 0 must drive both
            // channels, each aim landing in its own chart: 7 V in chart 0 and 3 V in chart 1.
            PowerSupplyOptionsData options = new PowerSupplyOptionsData { DeviceType = "Toellner 8952 via RS232" };
            using (App app = new App(options.SaveToString()))
            {
                Assert.Equal(2, app.MainForm.Settings.Length);
                Voltage(app.MainForm.Settings[1]).Value = 3;
                Voltage(app.MainForm.Settings[0]).Value = 7;
                Ui.Press(app.MainForm.Settings[0], "powerOnButton");
                Assert.Equal(7.0, app.MainForm.Chart[0].AimVoltage());
                Assert.Equal(3.0, app.MainForm.Chart[1].AimVoltage());
            }
        }
    
        [Fact]
        public void AutoOpenOpensTheLineAndResetOnStartupResetsTheDevice()
        {
            int port = SimulatedInstrument.NextPort();
            // The setup string is loaded back into an options object so that the line settings
            // from DeviceTests.Setup can be combined with AutoOpen and AutoReset.
            PowerSupplyOptionsData options = (PowerSupplyOptionsData)LORREVEX.Framework.Options.OptionsBase.LoadFromString(DeviceTests.Setup("Toellner 887x via RS232", port), typeof(PowerSupplyOptionsData));
            options.CommunicationOptions.AutoOpen = true;
            options.SettingsOptions.AutoReset = true;
            using (SimulatedInstrument.OnComPort("Toellner887x", port))
            using (App app = new App(options.SaveToString()))
            {
                // No menu is clicked: the line must already be open after startup, and the reset
                // must leave the aim at 0 V. The reset command sent to the device is expected in
                // the third column of the communication window.
                Assert.True(app.MainForm.Communication.IsOpen());
                Assert.Equal(0.0, app.MainForm.Chart[0].AimVoltage());
                Assert.Contains(app.MainForm.Communication.LogLines.Cast<ListViewItem>(), line => line.SubItems[2].Text == "*RST;*OPC?");
                Assert.DoesNotContain("\tError\t", app.Log);
            }
        }
    }
}

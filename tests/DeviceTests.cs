/*
 * Runs the device types against simulated instruments on RS232 or GPIB lines, checking set,
 * measure, power off and reset through the main form. It also covers error paths with scripted
 * replies or no instrument at all. Each test takes a fresh port from SimulatedInstrument.NextPort,
 * starts the instrument before the App so the line can be opened, and builds the saved setup with
 * Setup. Success is judged from chart points, control values, log text and the absence of a
 * tab-delimited Error entry in the log file.
 */
using System;
using System.Linq;
using LORREVEX.Framework.Visualization;
using LORREVEX.Options;
using Xunit;

namespace PowerSupply.Tests
{
    public class DeviceTests
    {
        /// <summary>
        /// A setup of the device type with its line active on the given port or address.
        /// </summary>
        internal static string Setup(string deviceType, int port)
        {
            // The setup starts from default options, and only the fields set here are changed.
            PowerSupplyOptionsData options = new PowerSupplyOptionsData();
            options.DeviceType = deviceType;
            options.Baudrate = "9600";
            options.CommunicationOptions.Active = true;
            // Port number and primary address get the same value, so one number serves whichever
            // line the device type uses.
            options.CommunicationOptions.PortNumber = port;
            options.CommunicationOptions.PrimaryAddress = port;
            return options.SaveToString();
        }

        internal static SimulatedInstrument Start(string model, string line, int port)
        {
            // Only the exact string RS232 selects a COM port. Any other line, including the rows
            // meant for IEC, goes to OnGpib.
            return line == "RS232" ? SimulatedInstrument.OnComPort(model, port) : SimulatedInstrument.OnGpib(model, port);
        }

        /// <summary>
        /// Each row pairs a device type with the simulated model it talks to and its line kind. The
        /// NI488 and IEC variants of a model both use the GPIB instrument.
        /// </summary>
        [Theory]
        [InlineData("Toellner 8805 via NI488", "Toellner8805", "GPIB")]
        [InlineData("Toellner 887x via RS232", "Toellner887x", "RS232")]
        [InlineData("Toellner 8952 via RS232", "Toellner8952", "RS232")]
        [InlineData("Gossen SSP 120/240/320 via RS232", "GossenSSP", "RS232")]
        [InlineData("Agilent E3632A via NI488", "AgilentE3632A", "GPIB")]
        [InlineData("Agilent E3632A via IEC", "AgilentE3632A", "GPIB")]
        [InlineData("Agilent E3632A via RS232", "AgilentE3632A", "RS232")]
        [InlineData("Agilent E3634A via NI488", "AgilentE3634A", "GPIB")]
        [InlineData("Agilent E3634A via IEC", "AgilentE3634A", "GPIB")]
        [InlineData("Agilent E3634A via RS232", "AgilentE3634A", "RS232")]
        [InlineData("Agilent E3640A via RS232", "AgilentE3640A", "RS232")]
        [InlineData("Agilent E3649A via RS232", "AgilentE3649A", "RS232")]
        [InlineData("Agilent N6700B via NI488", "AgilentN6700B", "GPIB")]
        [InlineData("Agilent N6700B via IEC", "AgilentN6700B", "GPIB")]
        [InlineData("Velleman PS3005D", "VellemanPS3005D", "RS232")]
        [InlineData("Lambda via RS232", "Lambda", "RS232")]
        public void DeviceRunsAgainstItsSimulatedInstrument(string deviceType, string model, string line)
        {
            int port = SimulatedInstrument.NextPort();
            using (Start(model, line, port))
            using (App app = new App(Setup(deviceType, port)))
            {
                // The line is opened through the menu, as a user would, and must report open
                // before any set point is sent.
                Ui.Menu(app.MainForm, "Power supply", "Open").PerformClick();
                Assert.True(app.MainForm.Communication.IsOpen());
                var settings = app.MainForm.Settings[0];
                Ui.Find<AnalogOutputControl>(settings, "voltageAnalogOutputControl").Value = 5;
                Ui.Find<AnalogOutputControl>(settings, "currentAnalogOutputControl").Value = 1;
                Ui.Press(settings, "powerOnButton");
                // One Measure(false) call adds the points checked next. With 5 V set and a 1 A
                // limit, the expected readings are 5.000 V and 0.5 A, compared to three decimals.
                app.MainForm.Measurement[0].Measure(false);
                ChartOptions chart = app.MainForm.Chart[0].Options();
                Assert.Equal(5.0, chart.VoltageDataPoints.Last().Value, 3);
                Assert.Equal(0.5, chart.CurrentDataPoints.Last().Value, 3);

                // After power off, the next measurement must read 0 V. Reset from the menu must
                // then bring the voltage control back to 0, all with no Error entry in the log.
                Ui.Press(settings, "powerOffButton");
                app.MainForm.Measurement[0].Measure(false);
                Assert.Equal(0.0, chart.VoltageDataPoints.Last().Value, 3);
                Ui.Menu(app.MainForm, "Power supply", "Reset").PerformClick();

                Assert.Equal(0m, Ui.Find<AnalogOutputControl>(settings, "voltageAnalogOutputControl").Value);
                Assert.DoesNotContain("\tError\t", app.Log);
            }
        }

        [Theory]
        [InlineData("Agilent E3632A via NI488", "AgilentE3632A", "GPIB", 20)]
        [InlineData("Agilent E3640A via RS232", "AgilentE3640A", "RS232", 10)]
        public void HighRangeIsSetAgainAfterResetAndARoundedVoltageIsAccepted(string deviceType, string model, string line, double high)
        {
            int port = SimulatedInstrument.NextPort();
            using (Start(model, line, port))
            using (App app = new App(Setup(deviceType, port)))
            {
                Ui.Menu(app.MainForm, "Power supply", "Open").PerformClick();
                // The high value comes from each model's row (20 V or 10 V). It is set once before
                // and once after Reset, then 5.0004 V is set, and none of these calls may log an
                // Error entry.
                app.MainForm.PowerSupply.SetPower(high, -1, false);
                Ui.Menu(app.MainForm, "Power supply", "Reset").PerformClick();
                app.MainForm.PowerSupply.SetPower(high, -1, false);
                app.MainForm.PowerSupply.SetPower(5.0004, -1, false);
                Assert.DoesNotContain("\tError\t", app.Log);
            }
        }

        [Fact]
        public void ParallelLambdaUnitsAreSetToTheirRatingAndAllSwitchedOff()
        {
            int port = SimulatedInstrument.NextPort();
            // Two parallel units in the options match the count of 2 passed to OnComPort below.
            PowerSupplyOptionsData options = (PowerSupplyOptionsData)LORREVEX.Framework.Options.OptionsBase.LoadFromString(Setup("Lambda via RS232", port), typeof(PowerSupplyOptionsData));
            options.SettingsOptions.NumberParallelDevices = 2;
            using (SimulatedInstrument.OnComPort("Lambda", port, 2))
            using (App app = new App(options.SaveToString()))
            {
                Ui.Menu(app.MainForm, "Power supply", "Open").PerformClick();
                var settings = app.MainForm.Settings[0];
                Ui.Find<AnalogOutputControl>(settings, "voltageAnalogOutputControl").Value = 5;
                Ui.Press(settings, "powerOnButton");
                app.MainForm.Measurement[0].Measure(false);
                Ui.Press(settings, "powerOffButton");
                app.MainForm.Measurement[0].Measure(false);
                // After switching off, the last voltage point must be 0 and no Error entry may be
                // logged.
                Assert.Equal(0.0, app.MainForm.Chart[0].Options().VoltageDataPoints.Last().Value, 3);
                Assert.DoesNotContain("\tError\t", app.Log);
            }
        }

        [Fact]
        public void WrongEchoIsLogged()
        {
            int port = SimulatedInstrument.NextPort();
            // The sed script replaces every line it receives with 1 followed by a carriage return,
            // so every reply the device reads is 1.
            using (SimulatedInstrument.Fake(port, "sed -u s/.*/1\\r/"))
            using (App app = new App(Setup("Toellner 887x via RS232", port)))
            {
                Ui.Menu(app.MainForm, "Power supply", "Open").PerformClick();
                // Setting only the voltage, with power still off, is expected to log the on/off
                // mismatch between aim 0 and reply 1.
                Ui.Find<AnalogOutputControl>(app.MainForm.Settings[0], "voltageAnalogOutputControl").Value = 5;
                Assert.Contains("Set on/off error (aim: 0, value: 1)", app.Log);
            }
        }

        [Fact]
        public void MalformedMeasurementIsLoggedAndNothingRecorded()
        {
            int port = SimulatedInstrument.NextPort();
            // Here every reply becomes the word volts, which does not parse as a number.
            using (SimulatedInstrument.Fake(port, "sed -u s/.*/volts\\r/"))
            using (App app = new App(Setup("Toellner 887x via RS232", port)))
            {
                Ui.Menu(app.MainForm, "Power supply", "Open").PerformClick();
                app.MainForm.Measurement[0].Measure(false);
                Assert.Contains("Read voltage and current error", app.Log);
                // The failed read must be logged and leave the chart without any voltage point.
                Assert.Empty(app.MainForm.Chart[0].Options().VoltageDataPoints);
            }
        }

        [Fact]
        public void ClosedLineIsReported()
        {
            // No instrument is started and Open is never used, so the line stays closed.
            using (App app = new App(Setup("Toellner 887x via RS232", SimulatedInstrument.NextPort())))
            {
                app.MainForm.Measurement[0].Measure(false);
                Assert.Contains("Communication closed", app.Log);
                // Assert.Throws matches the exact type, so SetPower must throw Exception itself,
                // not a subclass.
                Assert.Throws<Exception>(() => app.MainForm.PowerSupply.SetPower(1, -1, false));
            }
        }

        [Fact]
        public void OpenInTheCommunicationWindowReachesTheDevice()
        {
            int port = SimulatedInstrument.NextPort();
            using (SimulatedInstrument.OnComPort("Toellner8952", port))
            using (App app = new App(Setup("Toellner 8952 via RS232", port)))
            {
                // The line is opened from the communication window rather than the menu.
                // LogLines[1] is expected to hold the identification reply in its third column.
                // The expected 60 V maximum matches the 60 in that reply's model field.
                Ui.Press(app.MainForm.Communication, "openButton");
                Assert.True(app.MainForm.Communication.IsOpen());
                Assert.Equal("TOELLNER,TOE8952-60,0,1.00", app.MainForm.Communication.LogLines[1].SubItems[2].Text);
                Assert.Equal(60, app.MainForm.PowerSupply.VoltageMaximum);
                Ui.Press(app.MainForm.Communication, "closeButton");
                Assert.False(app.MainForm.Communication.IsOpen());
            }
        }
    }
}

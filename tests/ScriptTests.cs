/*
 * Runs user scripts compiled by the main form's script engine as the power supply, through the
 * same menus and windows a user would use. UserSupply prepares each App: it takes the default
 * options, switches the device type and the active flag by text replacement in the saved XML,
 * loads that setup and then hands the engine the script source. Compiling is left to each test.
 * RecordingScript stores the values the program sends and appends each callback name, so tests can
 * check both the values and the order of calls.
 */
using System.Windows.Forms;
using LORREVEX.Framework.Visualization;
using LORREVEX.POWERSUPPLY;
using Xunit;

namespace PowerSupply.Tests
{
    public class ScriptTests
    {
        /// <summary>
        /// A user script that keeps its own set points and answers measurements from them.
        /// </summary>
        private const string RecordingScript = @"
using LORREVEX.POWERSUPPLY;
public class RecordingSupply : PowerSupplyScript
{
    public double Voltage, Current; public bool On; public string Calls = """";
    public override void OnOpen() { Calls += ""Open;""; }
    public override void OnSetPower(double value, int channel, bool powerOn) { Voltage = value; Calls += ""SetPower;""; }
    public override void OnSetCurrent(double value, int channel, bool powerOn) { Current = value; Calls += ""SetCurrent;""; }
    public override void OnEnable(bool value, int channel) { On = value; Calls += ""Enable;""; }
    public override void OnReset(int channel) { On = false; Calls += ""Reset;""; }
    public override void OnMeasure(out double voltage, out double current, bool cyclic, int channel)
    { voltage = On ? Voltage : 0; current = On ? Current / 2 : 0; }
}";

        /// <summary>
        /// Replace changes nothing when its text is absent, so the setup only switches device and
        /// activates if the default options serialize with exactly these elements.
        /// </summary>
        private static App UserSupply(string script)
        {
            App app = new App();
            app.MainForm.LoadSetup(LORREVEX.Framework.Options.OptionsBase.LoadFromString(string.Empty, typeof(LORREVEX.Options.PowerSupplyOptionsData)).SaveToString()
                .Replace("<DeviceType>Toellner 8805 via NI488</DeviceType>", "<DeviceType>User implented power supply</DeviceType>")
                .Replace("<Active>false</Active>", "<Active>true</Active>"));
            // Only stores the source; each test decides whether and when to compile.
            app.MainForm.ScriptEngine.Source = script;
            return app;
        }

        [Fact]
        public void ActiveScriptAnswersSettingsAndMeasurement()
        {
            using (App app = UserSupply(RecordingScript))
            {
                // After a successful compile the script is the active user script; it is read as
                // dynamic so its public fields can be checked without a compiled reference to
                // RecordingSupply.
                Assert.True(app.MainForm.ScriptEngine.Compile());
                dynamic script = app.MainForm.ScriptEngine.GetActiveUserScript();
                Assert.IsAssignableFrom<PowerSupplyInterface>(((PowerSupplyScript)script).PowerSupply);

                Ui.Menu(app.MainForm, "Power supply", "Open").PerformClick();
                var settings = app.MainForm.Settings[0];
                Ui.Find<AnalogOutputControl>(settings, "voltageAnalogOutputControl").Value = 12;
                Ui.Find<AnalogOutputControl>(settings, "currentAnalogOutputControl").Value = 2;
                // Set points and power-on go through the settings window, then one non-cyclic
                // measurement fills the meters from the script's OnMeasure.
                Ui.Press(settings, "powerOnButton");
                app.MainForm.Measurement[0].Measure(false);

                Assert.Equal(12.0, script.Voltage);
                Assert.True(script.On);
                // StartsWith fixes the order of the first calls (open, enable, current, voltage)
                // while allowing later calls to follow.
                Assert.StartsWith("Open;Enable;SetCurrent;SetPower;", (string)script.Calls);
                // With power on, OnMeasure returns the stored 12 V, shown with four decimals.
                Assert.Equal("12.0000 V", Ui.Find<TextBox>(app.MainForm.VoltageAnalogMeter[0], "valueTextBox").Text);
                Assert.Equal("Open", app.MainForm.Communication.LogLines[0].SubItems[1].Text);
            }
        }

        [Fact]
        public void CompileErrorsAreListedAndNoScriptBecomesActive()
        {
            using (App app = UserSupply("public class Broken : LORREVEX.POWERSUPPLY.PowerSupplyScript { void X() { y = 1; } }"))
            {
                Assert.False(app.MainForm.ScriptEngine.Compile());
                // The undeclared y gives CS0103, and the failed compile leaves no active script.
                Assert.Contains("CS0103", (string)app.MainForm.ScriptEngine.Errors[0]);
                Assert.Null(app.MainForm.ScriptEngine.GetActiveUserScript());
            }
        }

        [Fact]
        public void WithoutScriptTheErrorIsLoggedNotThrown()
        {
            // An empty source means no script, so opening must log the error instead of throwing
            // out of the menu click.
            using (App app = UserSupply(string.Empty))
            {
                Ui.Menu(app.MainForm, "Power supply", "Open").PerformClick();
                Assert.Contains("no user script defined", app.Log);
            }
        }
    }
}

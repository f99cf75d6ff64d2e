/*
 * Drives the options dialog, the preset menu and setup persistence through the running main
 * window, and checks what each leaves in the active options, the communication line and the power
 * supply object. Each test builds its own App inside a using block. The restart test keeps the
 * data path of a disposed App, so that the next App reads what the first one left there. Dialog
 * tests act inside Ui.WhileModal, whose callback runs while the modal loop is live. They assert on
 * the main form only after that call returns, once OK or Cancel has been processed.
 */
using System.IO;
using System.Windows.Forms;
using LORREVEX.Forms;
using LORREVEX.Framework.Forms;
using LORREVEX.Framework.Options;
using LORREVEX.Options;
using Xunit;

namespace PowerSupply.Tests
{
    public class OptionsTests
    {
        /// <summary>
        /// Casts the main form's generic options to the power supply options type so tests can
        /// reach device and channel fields; the cast throws InvalidCastException if the form holds
        /// another options type.
        /// </summary>
        private static PowerSupplyOptionsData Options(App app)
        {
            return (PowerSupplyOptionsData)app.MainForm.Options;
        }

        [Fact]
        public void OkInTheOptionsDialogRebuildsTheWindowsForTheChosenDevice()
        {
            using (App app = new App())
            {
                // The menu click opens the dialog modally and blocks; WhileModal's timer runs the
                // lambda once the dialog is visible, and any failed assert inside it is rethrown
                // after the click returns.
                Ui.WhileModal<PowerSupplyOptionsDialog>(() => Ui.Menu(app.MainForm, "Setup", "Options...").PerformClick(), dialog =>
                {
                    CommunicationOptionsControl communication = dialog.CommunicationOptionsControl;
                    Ui.ShowPage(dialog, "Power supply");
                    // Choosing a device type swaps the visible connection fields: the first type
                    // shows the board id, the serial type hides it and shows the COM port instead,
                    // which the asserts after each change check.
                    Ui.Find<ComboBox>(communication, "deviceTypeComboBox").SelectedItem = "Agilent N6700B via NI488";
                    Assert.True(Ui.Find<NumericUpDown>(communication, "boardIdNumericUpDown").Visible);
                    Ui.Find<ComboBox>(communication, "deviceTypeComboBox").SelectedItem = "Toellner 887x via RS232";
                    Assert.False(Ui.Find<NumericUpDown>(communication, "boardIdNumericUpDown").Visible);
                    Assert.True(Ui.Find<NumericUpDown>(communication, "comPortNumericUpDown").Visible);
                    Ui.Find<NumericUpDown>(communication, "comPortNumericUpDown").Value = 5;
                    Ui.Find<CheckBox>(communication, "activeCheckBox").Checked = true;
                    Ui.ShowPage(dialog, "Settings");
                    // For the chosen device the settings page keeps the channel 1 voltage field
                    // hidden.
                    Assert.False(Ui.Find<NumericUpDown>(dialog.SettingsOptionsControl, "channel1VoltageNumericUpDown").Visible);
                    ((Button)dialog.AcceptButton).PerformClick();
                });

                // After OK the main form has rebuilt its line and power supply objects to match
                // the serial device and COM port 5 chosen above.
                Assert.IsType<RS232>(app.MainForm.Communication);
                Assert.Equal(5, Options(app).CommunicationOptions.PortNumber);
                Assert.IsType<Toellner887x>(app.MainForm.PowerSupply);
            }
        }

        [Fact]
        public void CancelInTheOptionsDialogChangesNothing()
        {
            using (App app = new App())
            {
                // Kept for a reference comparison: Cancel must leave the very same line object in
                // place, not a rebuilt equal one.
                Line line = app.MainForm.Communication;
                Ui.WhileModal<PowerSupplyOptionsDialog>(() => Ui.Menu(app.MainForm, "Setup", "Options...").PerformClick(), dialog =>
                {
                    Ui.Find<ComboBox>(dialog.CommunicationOptionsControl, "deviceTypeComboBox").SelectedItem = "Lambda via RS232";
                    ((Button)dialog.CancelButton).PerformClick();
                });

                Assert.Same(line, app.MainForm.Communication);
                // The default device type remains, so the combo box change never reached the
                // options.
                Assert.Equal("Toellner 8805 via NI488", Options(app).DeviceType);
            }
        }

        [Fact]
        public void TagsBindEachKindOfControlBothWays()
        {
            // Options are built in code and handed over as a saved string, so the dialog's initial
            // fields can be checked against known non-default values: port 7 and one tool named
            // Scope.
            PowerSupplyOptionsData options = new PowerSupplyOptionsData();
            options.CommunicationOptions.PortNumber = 7;
            options.ToolsOptions.Count = 1;
            options.ToolsOptions.ToolOptions = new[] { new ToolOptions { ToolName = "Scope" } };
            using (App app = new App())
            using (PowerSupplyOptionsDialog dialog = new PowerSupplyOptionsDialog(app.MainForm, options.SaveToString()))
            {
                // Builds the pages from the options type, then shows the dialog non-modally so the
                // test can keep acting on it directly.
                dialog.SetupOptionsDialog(typeof(PowerSupplyOptionsData));
                dialog.Show();
                CommunicationOptionsControl communication = dialog.CommunicationOptionsControl;
                Assert.Equal(7m, Ui.Find<NumericUpDown>(communication, "comPortNumericUpDown").Value);
                TextBox toolName = Ui.Find<TextBox>(dialog, "nameTextBox");
                Assert.Equal("Scope", toolName.Text);

                // One change per kind of control: combo selection, check box, numeric field, a
                // field on another page, editable combo text and a text box in a tool's nested
                // options.
                Ui.Find<ComboBox>(communication, "deviceTypeComboBox").SelectedItem = "Lambda via RS232";
                Ui.Find<CheckBox>(communication, "autoOpenCheckBox").Checked = true;
                Ui.Find<NumericUpDown>(communication, "comPortNumericUpDown").Value = 3;
                Ui.Find<NumericUpDown>(dialog.SettingsOptionsControl, "numberParallelDevicesNumericUpDown").Value = 2;
                Ui.Find<ComboBox>(communication, "baudrateCombobox").Text = "19200";
                toolName.Text = "Meter";
                ((Button)dialog.AcceptButton).PerformClick();

                // The dialog's Setup string holds the accepted options; loading it back shows that
                // each edit was written to its own property.
                PowerSupplyOptionsData result = (PowerSupplyOptionsData)OptionsBase.LoadFromString(dialog.Setup, typeof(PowerSupplyOptionsData));
                Assert.Equal("Lambda via RS232", result.DeviceType);
                Assert.True(result.CommunicationOptions.AutoOpen);
                Assert.Equal(3, result.CommunicationOptions.PortNumber);
                Assert.Equal(2, result.SettingsOptions.NumberParallelDevices);
                Assert.Equal("19200", result.Baudrate);
                Assert.Equal("Meter", result.ToolsOptions.ToolOptions[0].ToolName);
            }
        }

        [Fact]
        public void EachPresetLoadsAndRebuildsTheWindows()
        {
            using (App app = new App())
            {
                // Each preset is picked by the menu path Setup, Presets, name; this one switches
                // to a GPIB line and becomes the current preset.
                Ui.Menu(app.MainForm, "Setup", "Presets", "Toellner 8805").PerformClick();
                Assert.IsType<NIGPIB>(app.MainForm.Communication);
                Assert.Equal("Toellner 8805", app.MainForm.CurrentPreset);

                Ui.Menu(app.MainForm, "Setup", "Presets", "User implemented power supply").PerformClick();
                // The user-implemented preset installs a script-backed line, and the script engine
                // then returns a PowerSupplyScript as the active user script.
                Assert.Equal("UserDefinedPowerSupplyLine", app.MainForm.Communication.GetType().Name);
                Assert.IsAssignableFrom<LORREVEX.POWERSUPPLY.PowerSupplyScript>(app.MainForm.ScriptEngine.GetActiveUserScript());

                // Both Empty and Default leave a plain Line, not a subclass; Default also brings
                // back six card windows.
                Ui.Menu(app.MainForm, "Setup", "Presets", "Empty").PerformClick();
                Assert.Equal(typeof(Line), app.MainForm.Communication.GetType());
                Ui.Menu(app.MainForm, "Setup", "Presets", "Default").PerformClick();
                Assert.Equal(typeof(Line), app.MainForm.Communication.GetType());
                Assert.Equal(6, app.MainForm.LORREVEXForms.FindAll(form => form is Card).Count);
            }
        }

        [Fact]
        public void SetupIsSavedAtTheEndAndLoadedAtTheNextStart()
        {
            string dataPath;
            using (App app = new App())
            {
                // Taken before disposal, so the later Apps can start in the same data folder.
                dataPath = app.DataPath;
                Options(app).DeviceType = "Agilent E3649A via RS232";
                // Saving and reloading applies the edited device type before the second channel's
                // settings window gets 6 V.
                app.MainForm.LoadSetup(app.MainForm.SaveSetup());
                Ui.Find<LORREVEX.Framework.Visualization.AnalogOutputControl>(app.MainForm.Settings[1], "voltageAnalogOutputControl").Value = 6;
            }
            // A second App on the same folder must find the device type and the channel voltage
            // that the first one left there.
            using (App app = new App(null, dataPath))
            {
                Assert.IsType<AgilentE3649A>(app.MainForm.PowerSupply);
                Assert.Equal(6.0, Options(app).SettingsOptionsMultiChannel[1].Voltage);
            }

            // A setup file with another name is written by hand and passed as the third argument,
            // so the named file decides the device.
            File.WriteAllText(Path.Combine(dataPath, "other.xml"), new PowerSupplyOptionsData { DeviceType = "Velleman PS3005D" }.SaveToString());
            using (App app = new App(null, dataPath, "other.xml"))
            {
                Assert.IsType<VellemanPS3005D>(app.MainForm.PowerSupply);
            }
        }

        [Fact]
        public void SetupThatCannotBeReadFallsBackToTheDefaultPreset()
        {
            // Truncated XML as the setup makes loading fail; the failure is logged and the Default
            // preset with its default device type takes over.
            using (App app = new App("<PowerSupplyOptionsData><DeviceType>"))
            {
                Assert.Equal("Default", app.MainForm.CurrentPreset);
                Assert.Equal("Toellner 8805 via NI488", Options(app).DeviceType);
                Assert.Contains("Can't load setup", app.Log);
            }
        }
    }
}

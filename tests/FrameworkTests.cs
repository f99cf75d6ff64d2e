/*
 * Tests framework pieces on their own or through a fresh App: logger and trace filtering,
 * MethodeDefinition's split of its child nodes, user level and test mode gating of a button, and
 * menu-driven windows. Those windows are the status light, tools, help, user screens and the
 * designer. Options changed in code are applied by passing SaveSetup back into LoadSetup before
 * the menus are used.
 */
using System.IO;
using System.Linq;
using LORREVEX.Framework.Controls;
using LORREVEX.Framework.Forms;
using LORREVEX.Framework.IPStepAnalyze;
using LORREVEX.Framework.Logger;
using LORREVEX.Framework.Options;
using Xunit;

namespace PowerSupply.Tests
{
    public class FrameworkTests
    {
        [Fact]
        public void LogLineReachesWindowEventAndFileAndLowerLevelsAreDropped()
        {
            // A new folder under the temporary directory, so Test.log holds only what this test
            // writes.
            string path = Path.Combine(Path.GetTempPath(), "PowerSupplyTests", System.Guid.NewGuid().ToString("N"));
            Logger logger = new Logger(new LoggerOptions { LogLevel = LogLevel.Info }, "Test") { LogPath = path, FileName = "Test" };
            LogEventArgs seen = null;
            logger.LogEvent += (sender, e) => seen = e;

            // Debug is below the Info level, so it must reach neither the event nor the file.
            // Error passes: it reaches the event, one monitor line with the source in its third
            // column, and Test.log as tab-separated level, source and message.
            logger.Log("Source", LogLevel.Debug, "dropped");
            Assert.Null(seen);
            logger.Log("Source", LogLevel.Error, "Device failed");

            Assert.Equal("Device failed", seen.Message);
            Assert.Equal(LogLevel.Error, seen.Level);
            Assert.Equal(1, logger.LogMonitor.Lines.Count);
            Assert.Equal("Source", logger.LogMonitor.Lines[0].SubItems[2].Text);
            string file = File.ReadAllText(Path.Combine(path, "Test.log"));
            Assert.Contains("Error\tSource\tDevice failed", file);
            Assert.DoesNotContain("dropped", file);
        }

        [Fact]
        public void TraceShowsLevelsUpToItsOwn()
        {
            // At level Normal, the Minimum and Normal lines are kept and the Cyclic one is
            // dropped, giving 2 lines. The fourth column holds the data, ID for the read.
            Trace trace = new Trace(null, new TraceOptions { TraceLevel = TraceLevel.Normal }, null);
            trace.Write(TraceLevel.Minimum, "Line", "Write", "*IDN?", "");
            trace.Write(TraceLevel.Normal, "Line", "Read", "ID", "");
            trace.Write(TraceLevel.Cyclic, "Line", "Write", "MEAS?", "");
            Assert.Equal(2, trace.Lines.Count);
            Assert.Equal("ID", trace.Lines[1].SubItems[3].Text);
        }

        [Fact]
        public void MethodeDefinitionSplitsHeaderDeclarationsAndBody()
        {
            MethodeDefinition method = new MethodeDefinition();
            // Nodes are added in this order: a Header, a Code, a VariableDeclaration and a Block.
            method.GetNodes().Add(new Header { Text = "Measure(cyclic: bool" });
            method.GetNodes().Add(new Code { Text = "): real" });
            VariableDeclaration variables = new VariableDeclaration();
            variables.GetNodes().Add(new Code { Text = "var v: real;" });
            method.GetNodes().Add(variables);
            Block body = new Block();
            body.GetNodes().Add(new Code { Text = "v := 1;" });
            method.GetNodes().Add(body);

            // The name is the header text before the parenthesis. The header spans the Header and
            // the Code that follows it, giving 2 nodes. With no const section, GetConst still
            // returns a node with no children, and an empty definition has an empty name.
            Assert.Equal("Measure", method.GetName());
            Assert.Equal(2, method.GetHeaderNodes().Count);
            Assert.Same(body, method.GetBlock());
            Assert.Same(variables, method.GetVariables());
            Assert.Empty(method.GetConst().GetNodes());
            Assert.Equal("", new MethodeDefinition().GetName());
        }

        [Fact]
        public void ControlsAreEnabledOnlyAtTheirUserLevelAndTestMode()
        {
            // The casts read Control.Enabled itself, the state the user sees, rather than any
            // Enabled member declared on the button.
            LORREVEXButton button = new LORREVEXButton { AllowedUserLevel = UserLevel.Engineer };
            // At the default user level the button is disabled, and Administrator enables it. A
            // test mode requirement the current mode doesn't meet disables it again. After the
            // mode is changed, setting Enabled to false still keeps it off.
            Assert.False(((System.Windows.Forms.Control)button).Enabled);
            button.UserLevel = UserLevel.Administrator;
            Assert.True(((System.Windows.Forms.Control)button).Enabled);
            button.AllowedTestMode = TestMode.Test;
            Assert.False(((System.Windows.Forms.Control)button).Enabled);
            button.TestMode = TestMode.Service;
            button.Enabled = false;
            Assert.False(((System.Windows.Forms.Control)button).Enabled);
        }

        [Fact]
        public void StatusLightOpensFromItsMenuWhenTheOptionsAskForIt()
        {
            using (App app = new App())
            {
                // The menu item stays unavailable until the options ask for it. The SaveSetup and
                // LoadSetup round trip applies the changed options.
                Assert.False(Ui.Menu(app.MainForm, "Windows", "Status light").Available);
                app.MainForm.Options.StatusLightOptions.Active = true;
                app.MainForm.LoadSetup(app.MainForm.SaveSetup());

                Ui.Menu(app.MainForm, "Windows", "Status light").PerformClick();

                Assert.True(app.MainForm.DockPanel.IsShown(app.MainForm.StatusLight));
            }
        }

        [Fact]
        public void ToolThatCannotBeCreatedIsDisabledAndTheReasonLoggedAndAnInactiveOneDoesNothing()
        {
            using (App app = new App())
            {
                // Tool 1 is active, but its Scope tool is expected to fail creation, so its menu
                // item is disabled and the reason is logged. Tool 2 is inactive and also disabled,
                // and calling Show on the Tool in its Tag must not throw.
                app.MainForm.Options.ToolsOptions.Count = 2;
                app.MainForm.Options.ToolsOptions.ToolOptions = new[] { new ToolOptions { Active = true, Tool = "Scope" }, new ToolOptions { Active = false, Tool = "Scope" } };
                app.MainForm.LoadSetup(app.MainForm.SaveSetup());

                System.Windows.Forms.ToolStripMenuItem item = Ui.Menu(app.MainForm, "Tools", "Tool 1");
                Assert.False(item.Enabled);
                Assert.Contains("Can't create toolmonitor: Tool 1", app.Log);
                System.Windows.Forms.ToolStripMenuItem inactive = Ui.Menu(app.MainForm, "Tools", "Tool 2");
                Assert.False(inactive.Enabled);
                ((Tool)inactive.Tag).Show();
            }
        }

        [Fact]
        public void HelpDocumentIsWrittenToTheDataFolder()
        {
            using (App app = new App())
            {
                // The help command is expected to write help.html into the App's data folder,
                // headed PowerSupply.
                Ui.Menu(app.MainForm, "Help", "PowerSupply help").PerformClick();
                Assert.Contains("<h1>PowerSupply</h1>", File.ReadAllText(Path.Combine(app.DataPath, "help.html")));
            }
        }

        [Fact]
        public void UserScreenControlFiresItsVirtualInterfaceEvent()
        {
            using (App app = new App())
            {
                app.MainForm.Options.ScriptEngineOptions.NumberUserScreens = 1;
                app.MainForm.LoadSetup(app.MainForm.SaveSetup());
                // Each line defines one control with semicolon-separated fields, starting with its
                // type and name. The text box refers to Settings.Voltage and the button to
                // Settings.PowerOn.
                app.MainForm.UserScreen[0].Content = "LORREVEXTextBox;volts;10;10;100;25;2.5;;Settings.Voltage;1\nLORREVEXButton;on;10;40;100;25;On;Settings.PowerOn;;0";

                Ui.Menu(app.MainForm, "Visualization", "UserScreen 0").PerformClick();
                Ui.Find<System.Windows.Forms.TextBox>(app.MainForm.UserScreen[0], "volts").Text = "4";
                Ui.Find<System.Windows.Forms.Button>(app.MainForm.UserScreen[0], "on").PerformClick();

                // Typing 4 and clicking On must make 4 V the aim in chart 0. A later setup round
                // trip must keep the typed text.
                Assert.Equal(4.0, app.MainForm.Chart[0].AimVoltage());
                app.MainForm.LoadSetup(app.MainForm.SaveSetup());
                Assert.Equal("4", Ui.Find<System.Windows.Forms.TextBox>(app.MainForm.UserScreen[0], "volts").Text);
            }
        }

        [Fact]
        public void DesignerAddsAControlToItsUserScreen()
        {
            using (App app = new App())
            {
                app.MainForm.Options.ScriptEngineOptions.NumberUserScreens = 1;
                app.MainForm.Options.ScriptEngineOptions.ShowDesignerMenus = true;
                app.MainForm.LoadSetup(app.MainForm.SaveSetup());

                Ui.Menu(app.MainForm, "Visualization", "Designer", "UserScreen 0").PerformClick();
                // The designer opens as a separate form, so it is fetched from OpenForms. Single
                // fails if no designer or more than one is open.
                Designer designer = System.Windows.Forms.Application.OpenForms.OfType<Designer>().Single();
                Ui.Find<System.Windows.Forms.ListBox>(designer, "typesListBox").SelectedItem = "LORREVEXCheckBox";
                Ui.Find<System.Windows.Forms.Button>(designer, "addButton").PerformClick();
                Ui.Find<System.Windows.Forms.Button>(designer, "applyButton").PerformClick();

                // After add and apply, the new check box must be the first control on the user
                // screen.
                Assert.IsType<LORREVEXCheckBox>(app.MainForm.UserScreen[0].Controls[0]);
                designer.Deinitialize();
            }
        }
    }
}

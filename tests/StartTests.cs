/*
 * Checks the main window right after a default start. The six power supply windows must share its
 * dock panel as shown documents, and the line must be a plain Line. The status bar must show a
 * logged error, and the trace logged after it must not replace that text.
 */
using System.Windows.Forms;
using LORREVEX.Framework.Forms;
using LORREVEX.Framework.Options;
using LORREVEX.Framework.WinFormsUI.Docking;
using Xunit;

namespace PowerSupply.Tests
{
    public class StartTests
    {
        [Fact]
        public void DefaultSetupDocksTheSixPowerSupplyWindows()
        {
            using (App app = new App())
            {
                var form = app.MainForm;
                DockForm[] windows = { form.Communication, form.Settings[0], form.Measurement[0], form.VoltageAnalogMeter[0], form.CurrentAnalogMeter[0], form.Chart[0] };
                foreach (DockForm window in windows)
                {
                    Assert.Same(form.DockPanel, window.DockPanel);
                    Assert.Equal(DockState.Document, window.DockState);
                    Assert.True(form.DockPanel.IsShown(window));
                }
                Assert.Equal(typeof(Line), form.Communication.GetType());
            }
        }

        [Fact]
        public void StatusBarShowsAnErrorButNotItsTrace()
        {
            using (App app = new App())
            {
                // The error is logged first, so the status text would only differ if the trace
                // entry overwrote it.
                app.MainForm.Logger.Log("Line", LogLevel.Error, "Communication closed");
                app.MainForm.Logger.Log("Line", LogLevel.ErrorTrace, "at Line.Write()");
                Assert.Equal("Error: Communication closed", Ui.Find<StatusStrip>(app.MainForm, "statusStrip").Items[0].Text);
            }
        }
    }
}

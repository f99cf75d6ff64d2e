/*
 * Exercises the virtual interface that routes names such as Settings.Voltage to card windows:
 * direct calls on the main form, the interface window, remoting over IPC and TCP, the automation
 * server object and the registration switch of Main. In the direct calls, the first flag is a
 * query: it only counts matches, returning 1 or 0, and changes nothing. The second flag is store,
 * which still keeps the value. Remoting tests run the remote calls on a task and pump the message
 * loop with DoEvents until it ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using LORREVEX.Framework.Forms;
using LORREVEX.POWERSUPPLY;
using Xunit;

namespace PowerSupply.Tests
{
    public class VirtualInterfaceTests
    {
        [Fact]
        public void SettingsEventAndValueAreRoutedByCardName()
        {
            using (App app = new App())
            {
                MainForm form = app.MainForm;
                Assert.Contains("Settings.PowerOn", form.GetVirtualInterfaceNames());
                Assert.Contains("Open", form.GetVirtualInterfaceNames());

                // The value is set by name and the power-on event follows; the chart's last aim
                // voltage point shows that the 5 V reached the chart.
                form.VirtualSetValue("Settings.Voltage", "5", false, false);
                form.VirtualSetEvent("Settings.PowerOn", false, false);
                double value;
                form.VirtualGetValue("Settings.Voltage", out value, false, false);

                Assert.Equal(5.0, value);
                Assert.Equal(5.0, app.MainForm.Chart[0].AimVoltage());
                // Reset has no card prefix and returns 1 for its single match; afterwards the
                // voltage reads 0.
                Assert.Equal(1, form.VirtualSetEvent("Reset", false, false));
                form.VirtualGetValue("Settings.Voltage", out value, false, false);
                Assert.Equal(0.0, value);
            }
        }

        [Fact]
        public void QueryOnlyCountsAndStoreKeepsTheValue()
        {
            using (App app = new App())
            {
                MainForm form = app.MainForm;
                // With query set, the call returns 1 for the known name but leaves the voltage at
                // 0.
                Assert.Equal(1, form.VirtualSetValue("Settings.Voltage", "7", true, false));
                double value;
                form.VirtualGetValue("Settings.Voltage", out value, false, false);
                Assert.Equal(0.0, value);

                // With store set, the 7 is kept and read back.
                form.VirtualSetValue("Settings.Voltage", "7", false, true);
                form.VirtualGetValue("Settings.Voltage", out value, false, false);
                Assert.Equal(7.0, value);
            }
        }

        [Fact]
        public void UnknownNamesAreReported()
        {
            using (App app = new App())
            {
                // A query for an unknown name returns 0, while the same name without query throws
                // ArgumentException, as does an unknown card prefix.
                Assert.Equal(0, app.MainForm.VirtualSetEvent("Settings.Explode", true, false));
                Assert.Throws<ArgumentException>(() => app.MainForm.VirtualSetEvent("Settings.Explode", false, false));
                Assert.Throws<ArgumentException>(() => app.MainForm.VirtualSetValue("Nowhere.Voltage", "1", false, false));
            }
        }

        [Fact]
        public void RemoteClientOnThisMachineDrivesTheVirtualInterface()
        {
            // A fresh channel name per run keeps repeated or parallel runs from sharing one IPC
            // endpoint.
            string channel = "PowerSupplyTest" + Guid.NewGuid().ToString("N");
            using (App app = new App())
            {
                app.MainForm.Options.GeneralOptions.Remoting = true;
                app.MainForm.Options.GeneralOptions.RemotingChannel = channel;
                // Reloading the saved setup applies the remoting options.
                app.MainForm.LoadSetup(app.MainForm.SaveSetup());

                RemotingInterface remote = (RemotingInterface)Activator.GetObject(typeof(RemotingInterface), "ipc://" + channel + "/RemotingInterface");
                // The remote calls run on a task while this thread keeps pumping messages, so the
                // form stays responsive until the task ends.
                Task<double> call = Task.Run(() =>
                {
                    remote.SetValue("Settings.Voltage", "4.5");
                    remote.SetEvent("Settings.PowerOn");
                    return remote.GetValue("Settings.Voltage");
                });
                while (!call.IsCompleted)
                {
                    Application.DoEvents();
                }

                Assert.Equal(4.5, call.Result);
            }
        }

        [Fact]
        public void TcpChannelServesClientsOnThisMachineOnly()
        {
            // Binding to port 0 and stopping again yields a port that was free a moment ago;
            // another process could still take it before the App binds it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            using (App app = new App())
            {
                app.MainForm.Options.GeneralOptions.Remoting = true;
                // A channel of the form port:name selects TCP on that port, as the listener check
                // below shows.
                app.MainForm.Options.GeneralOptions.RemotingChannel = port + ":PowerSupplyTest" + Guid.NewGuid().ToString("N");
                app.MainForm.LoadSetup(app.MainForm.SaveSetup());

                IPEndPoint[] listeners = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Where(listener => listener.Port == port).ToArray();
                Assert.NotEmpty(listeners);
                // Every listener on that port must be bound to a loopback address.
                Assert.All(listeners, listener => Assert.True(IPAddress.IsLoopback(listener.Address)));
                RemotingInterface remote = (RemotingInterface)Activator.GetObject(typeof(RemotingInterface), "tcp://localhost:" + port + "/RemotingInterface");
                Task<double> call = Task.Run(() => remote.GetValue("Settings.Voltage"));
                while (!call.IsCompleted)
                {
                    Application.DoEvents();
                }

                Assert.Equal(0.0, call.Result);
            }
        }

        [Fact]
        public void AutomationObjectRunsTheProgramInProcess()
        {
            string instance = Guid.NewGuid().ToString("N");
            PowerSupplyComServerInterface server = new PowerSupplyComServerInterface();
            // The unique instance name gives the server its own data folder, which the finally
            // block deletes.
            server.InitEx(false, true, true, false, true, false, "", instance, false, false, false, true, "Test", "", "");
            try
            {
                PowerSupplyInterface supply = server.PowerSupplyInterface;
                supply.SetValue("Settings.Current", "1.5");
                Assert.Equal(1.5, supply.GetValue("Settings.Current"));
                Assert.Equal(VirtualInterfaceType.Event, supply.GetInterfaceType("Settings.PowerOn"));
                Assert.Equal(VirtualInterfaceType.Value, supply.GetInterfaceType("Settings.Voltage"));
                // A nonzero window handle shows the program's window exists in this process.
                Assert.NotEqual(0u, supply.GetWindowHandle());
            }
            finally
            {
                server.Close();
                Directory.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LORREVEX", "PowerSupply." + instance), true);
            }
        }

        [Fact]
        public void RegistrationFailureIsReportedWithAnErrorCode()
        {
            // Console.Error and the exit code are process-wide, so both are restored in finally
            // for later tests.
            TextWriter error = Console.Error;
            StringWriter output = new StringWriter();
            Console.SetError(output);
            try
            {
                // The -r switch asks for registration; here it fails, which must set exit code 1
                // and write the message to standard error.
                LORREVEX.PowerSupply.Main(new[] { "-r" });
                Assert.Equal(1, Environment.ExitCode);
                Assert.Contains("Can't register the assembly", output.ToString());
            }
            finally
            {
                Console.SetError(error);
                Environment.ExitCode = 0;
            }
        }

        [Fact]
        public void VirtualInterfaceWindowSetsAndReadsByName()
        {
            using (App app = new App())
            {
                Ui.Menu(app.MainForm, "Windows", "Virtual interface").PerformClick();
                VirtualInterface window = app.MainForm.VirtualInterface;
                ListBox names = Ui.Find<ListBox>(window, "namesListBox");
                // The value box is cleared between set and get, so the 3 read afterwards came from
                // the get button.
                names.SelectedItem = "Settings.Voltage";
                Ui.Find<TextBox>(window, "valueTextBox").Text = "3";
                Ui.Press(window, "setValueButton");
                Ui.Find<TextBox>(window, "valueTextBox").Text = string.Empty;
                Ui.Press(window, "getValueButton");

                Assert.Equal(3.0, double.Parse(Ui.Find<TextBox>(window, "valueTextBox").Text));
                // Setting a value on the event name Settings.PowerOn is answered in the result
                // label with the unknown-name message.
                names.SelectedItem = "Settings.PowerOn";
                Ui.Press(window, "setValueButton");
                Assert.StartsWith("Unknown virtual interface name", Ui.Find<Label>(window, "resultLabel").Text);
            }
        }
    }
}

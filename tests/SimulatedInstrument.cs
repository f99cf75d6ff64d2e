using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace PowerSupply.Tests
{
    /// <summary>
    /// A simulated instrument from stubs/ on a line, started the way the README starts one:
    /// on a pty link COM&lt;n&gt; in the working directory, or on the GPIB board and address that the
    /// NI-488.2 stand-in reaches. A fake instrument is any command answering on a COM link.
    /// </summary>
    internal sealed class SimulatedInstrument : IDisposable
    {
        private static int nextPort = 11;
        private readonly Process process;

        private SimulatedInstrument(string file, string arguments)
        {
            process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, WorkingDirectory = Environment.CurrentDirectory });
        }

        /// <summary>
        /// The next free COM port number.
        /// </summary>
        public static int NextPort()
        {
            return nextPort++;
        }

        /// <summary>
        /// Starts the model on COM&lt;port&gt;.
        /// </summary>
        public static SimulatedInstrument OnComPort(string model, int port, int units = 1)
        {
            File.Delete("COM" + port);
            return new SimulatedInstrument("sh", Stubs("instrument.sh") + " " + model + " COM" + port + " " + units).WaitForLink("COM" + port);
        }

        /// <summary>
        /// Starts the model on GPIB board 0 at the address.
        /// </summary>
        public static SimulatedInstrument OnGpib(string model, int address)
        {
            SimulatedInstrument instrument = new SimulatedInstrument("sh", Stubs("instrument.sh") + " " + model + " gpib 0 " + address);
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("localhost", 24000 + address))
                    {
                        return instrument;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("Simulated instrument did not start");
        }

        /// <summary>
        /// Puts a shell command on COM&lt;port&gt; that reads the commands on its input and answers on
        /// its output.
        /// </summary>
        public static SimulatedInstrument Fake(int port, string command)
        {
            File.Delete("COM" + port);
            return new SimulatedInstrument("socat", "PTY,link=COM" + port + ",raw,echo=0 EXEC:\"" + command + "\"").WaitForLink("COM" + port);
        }

        private static string Stubs(string file)
        {
            string folder = Environment.CurrentDirectory;
            while (!File.Exists(Path.Combine(folder, "stubs", file)))
            {
                folder = Path.GetDirectoryName(folder);
            }
            return Path.Combine(folder, "stubs", file);
        }

        private SimulatedInstrument WaitForLink(string name)
        {
            for (int i = 0; i < 100 && !File.Exists(name); i++)
            {
                Thread.Sleep(50);
            }
            return this;
        }

        public void Dispose()
        {
            // Ended by SIGTERM, so that socat removes its link.
            if (!process.HasExited)
            {
                Process.Start("kill", process.Id.ToString()).WaitForExit();
            }
            process.WaitForExit();
        }
    }
}

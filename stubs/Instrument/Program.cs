// Stand-in for the power supplies the drivers in src/Forms speak to. Usage:
//   Instrument.exe MODEL [N] [--gpib] [--port PORT]
// MODEL: Toellner8805, Toellner887x, Toellner8952, GossenSSP, AgilentE3632A, AgilentE3634A,
// AgilentE3640A, AgilentE3649A, AgilentN6700B, VellemanPS3005D, Lambda (N parallel units).
// Commands are read on stdin and answered on stdout; with --port the instrument instead serves one
// TCP connection at a time on this machine's loopback address (the NI-488.2 stand-in's port), keeping
// its state across connections. --gpib ends every answer with "\n" (the GPIB terminator).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Instrument
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            List<string> names = new List<string>();
            bool gpib = false;
            int port = 0;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--gpib") gpib = true;
                else if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
                else names.Add(args[i]);
            }
            Supply supply = names.Count > 0 ? Models.Create(names[0], names.Count > 1 ? int.Parse(names[1]) : 1, gpib) : null;
            if (supply == null)
            {
                Console.Error.WriteLine("Usage: Instrument.exe MODEL [N] [--gpib] [--port PORT]");
                return 2;
            }
            if (port == 0)
            {
                Serve(supply, Console.OpenStandardInput(), Console.OpenStandardOutput());
                return 0;
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    supply.Restart();
                    try
                    {
                        Serve(supply, client.GetStream(), client.GetStream());
                    }
                    catch (IOException)
                    {
                        // The client went away; the next one is served.
                    }
                }
            }
        }

        /// <summary>
        /// Feeds every received character to the instrument until the input ends.
        /// </summary>
        private static void Serve(Supply supply, Stream input, Stream output)
        {
            TextWriter writer = new StreamWriter(output, new ASCIIEncoding());
            byte[] buffer = new byte[4096];
            int count;
            while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < count; i++) supply.Receive((char)buffer[i], writer);
            }
        }
    }
}

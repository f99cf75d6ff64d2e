// Stand-in for National Instruments' NI-488.2 .NET library (NationalInstruments.NI4882). It has only
// the members NIGPIB and PowerSupplyMainForm call. A GPIB device is a simulated instrument on this
// machine, reached over TCP at host NI4882_HOST (default "localhost") and port
// NI4882_PORTBASE (default 24000) + board * 100 + primary address (see stubs/instrument.sh).
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace NationalInstruments.NI4882
{
    /// <summary>
    /// I/O timeouts. Each value is its time in milliseconds; None waits without limit.
    /// </summary>
    public enum TimeoutValue
    {
        None = 0,
        T100ms = 100,
        T300ms = 300,
        T1s = 1000,
        T3s = 3000,
        T10s = 10000,
        T30s = 30000,
    }

    /// <summary>
    /// Status bits of the last operation, with the values of the NI-488.2 status word.
    /// </summary>
    [Flags]
    public enum GpibStatusFlags
    {
        None = 0,
        IOComplete = 0x0100,
        End = 0x2000,
        Timeout = 0x4000,
        Error = 0x8000,
    }

    /// <summary>
    /// Describes the library; PowerSupplyMainForm creates one only to check that it loads.
    /// </summary>
    public class GpibStatus
    {
        public GpibStatus()
        {
        }

        public override string ToString()
        {
            return "NI-488.2 stand-in: GPIB devices are simulated instruments at " + Connection.Host + ", port " + Connection.PortBase + " + board * 100 + address";
        }
    }

    /// <summary>
    /// A GPIB address; only the primary address is used.
    /// </summary>
    public class Address
    {
        public Address(byte primaryAddress)
        {
            PrimaryAddress = primaryAddress;
        }

        public byte PrimaryAddress { get; private set; }
    }

    /// <summary>
    /// Host and port of a simulated instrument.
    /// </summary>
    internal static class Connection
    {
        public static string Host
        {
            get { return Environment.GetEnvironmentVariable("NI4882_HOST") ?? "localhost"; }
        }

        public static int PortBase
        {
            get { return int.TryParse(Environment.GetEnvironmentVariable("NI4882_PORTBASE"), out int value) ? value : 24000; }
        }

        public static int Port(int boardNumber, byte primaryAddress)
        {
            return PortBase + boardNumber * 100 + primaryAddress;
        }

        public static TcpClient Connect(int boardNumber, byte primaryAddress, TimeoutValue timeout)
        {
            TcpClient client = new TcpClient();
            try
            {
                IAsyncResult result = client.BeginConnect(Host, Port(boardNumber, primaryAddress), null, null);
                if (!result.AsyncWaitHandle.WaitOne(timeout == TimeoutValue.None ? -1 : (int)timeout)) throw new TimeoutException("Connect timed out");
                client.EndConnect(result);
                return client;
            }
            catch
            {
                client.Close();
                throw;
            }
        }
    }

    /// <summary>
    /// A GPIB board (interface). It only looks for listeners.
    /// </summary>
    public class Board : IDisposable
    {
        private readonly int boardNumber;

        public Board(int boardNumber)
        {
            this.boardNumber = boardNumber;
            IOTimeout = TimeoutValue.T10s;
        }

        public TimeoutValue IOTimeout { get; set; }

        public bool SetEndOnWrite { get; set; }

        /// <summary>
        /// True when a simulated instrument listens at the address (a TCP connection succeeds).
        /// </summary>
        public bool FindListener(Address address)
        {
            try
            {
                using (Connection.Connect(boardNumber, address.PrimaryAddress, IOTimeout)) return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// One instrument on a board. It connects on first use; a failed operation sets the Error bit
    /// of the status (and Timeout when the time ran out) and throws.
    /// </summary>
    public class Device : IDisposable
    {
        private readonly int boardNumber;
        private readonly byte primaryAddress;
        private TcpClient client;
        private NetworkStream stream;
        private readonly MemoryStream pending = new MemoryStream();
        private GpibStatusFlags status = GpibStatusFlags.IOComplete;

        public Device(int boardNumber, byte primaryAddress)
        {
            this.boardNumber = boardNumber;
            this.primaryAddress = primaryAddress;
            IOTimeout = TimeoutValue.T10s;
        }

        public TimeoutValue IOTimeout { get; set; }

        public bool SetEndOnWrite { get; set; }

        public GpibStatusFlags GetCurrentStatus()
        {
            return status;
        }

        /// <summary>
        /// All I/O is synchronous, so every operation has completed when this is called.
        /// </summary>
        public void Wait(GpibStatusFlags mask)
        {
        }

        /// <summary>
        /// Device clear: drops any reply not read yet.
        /// </summary>
        public void Clear()
        {
            Run(() =>
            {
                pending.SetLength(0);
                byte[] buffer = new byte[4096];
                while (stream.DataAvailable) stream.Read(buffer, 0, buffer.Length);
                return GpibStatusFlags.IOComplete;
            });
        }

        public void Write(string data)
        {
            Run(() =>
            {
                byte[] bytes = Encoding.ASCII.GetBytes(data);
                stream.Write(bytes, 0, bytes.Length);
                return GpibStatusFlags.IOComplete;
            });
        }

        /// <summary>
        /// Reads one reply up to and including its '\n' terminator.
        /// </summary>
        public string ReadString()
        {
            string reply = null;
            Run(() =>
            {
                int terminator;
                while ((terminator = Array.IndexOf(pending.GetBuffer(), (byte)'\n', 0, (int)pending.Length)) < 0)
                {
                    byte[] buffer = new byte[4096];
                    int count = stream.Read(buffer, 0, buffer.Length);
                    if (count == 0) throw new IOException("The instrument closed the connection");
                    pending.Write(buffer, 0, count);
                }
                byte[] data = pending.ToArray();
                reply = Encoding.ASCII.GetString(data, 0, terminator + 1);
                pending.SetLength(0);
                pending.Write(data, terminator + 1, data.Length - terminator - 1);
                return GpibStatusFlags.IOComplete | GpibStatusFlags.End;
            });
            return reply;
        }

        /// <summary>
        /// Runs one operation with the I/O timeout, connecting first if needed, and records its
        /// status.
        /// </summary>
        private void Run(Func<GpibStatusFlags> operation)
        {
            try
            {
                if (client == null)
                {
                    client = Connection.Connect(boardNumber, primaryAddress, IOTimeout);
                    stream = client.GetStream();
                }
                int timeout = IOTimeout == TimeoutValue.None ? 0 : (int)IOTimeout;
                client.ReceiveTimeout = timeout;
                client.SendTimeout = timeout;
                status = operation();
            }
            catch (Exception e)
            {
                // A socket timeout shows as TimedOut, or on Mono as WouldBlock.
                SocketError code = (e.InnerException as SocketException)?.SocketErrorCode ?? SocketError.Success;
                bool timedOut = e is TimeoutException || code == SocketError.TimedOut || code == SocketError.WouldBlock;
                status = GpibStatusFlags.Error | (timedOut ? GpibStatusFlags.Timeout : GpibStatusFlags.None);
                Disconnect();
                throw new IOException(string.Format("GPIB{0}::{1}: {2}", boardNumber, primaryAddress, timedOut ? "timeout" : e.Message), e);
            }
        }

        private void Disconnect()
        {
            if (client != null) client.Close();
            client = null;
            stream = null;
            pending.SetLength(0);
        }

        public void Dispose()
        {
            Disconnect();
        }
    }
}

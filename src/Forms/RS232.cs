/*
 * Drives a serial port behind the Line interface. PortWrite, PortRead and Clear each call
 * OpenPort(false) first, so the port is created lazily from the current LineOptions and then
 * reused. When the line is inactive they send, read and discard nothing. PortRead polls the port
 * byte by byte until it has the requested count of characters or the terminator, or until the
 * deadline passes. A null serialPort means the port is closed, and IsOpen and BytesAvailable
 * depend on that.
 */
using System;
using System.IO.Ports;
using System.Text;
using LORREVEX.Framework.Forms;
using LORREVEX.Framework.Options;

namespace LORREVEX.Forms
{
    /// <summary>
    /// A serial line on COM&lt;PortNumber&gt; with the serial settings of its LineOptions. Writes end with
    /// the terminator; reads go up to it, or take a given count of characters.
    /// </summary>
    public class RS232 : Line
    {
        private SerialPort serialPort;

        public RS232(Framework.Logger.Logger logger, Trace trace, string title, LineOptions lineOptions, int instance, ScriptEngine scriptEngine) :
            base(logger, trace, title, lineOptions, instance, false, "", false, "Type", new string[] { }, false, "Type2", new string[] { }, false, "", false, "", false, "", new string[] { "Time", "Type", "Data", "Comment" }, new int[] { 60, 60, 180, 120 }, false, false, true, false, "", false, false, true, scriptEngine)
        {
        }

        /// <summary>
        /// With forceReconnect the port is closed and rebuilt, so changed options take effect.
        /// Otherwise an open port is reused as it is. The base runs even when the line is inactive.
        /// </summary>
        public override void OpenPort(bool forceReconnect)
        {
            if (LineOptions.IsActive())
            {
                if (forceReconnect) ClosePort();
                if (serialPort == null)
                {
                    // Parity, stop bits and handshake are cast straight from the option integers,
                    // so the stored numbers must follow the enum values of System.IO.Ports.
                    // Example: PortNumber 3 opens "COM3".
                    SerialPort port = new SerialPort("COM" + LineOptions.PortNumber, Convert.ToInt32(LineOptions.Baudrate), (Parity)LineOptions.Partiy, LineOptions.DataBits, (StopBits)LineOptions.StopBits);
                    port.Handshake = (Handshake)LineOptions.Handshake;
                    port.ReadTimeout = LineOptions.ReadTimeout;
                    port.WriteTimeout = LineOptions.WriteTimeout;
                    port.ReadBufferSize = LineOptions.ReadBufferSize;
                    port.WriteBufferSize = LineOptions.WriteBufferSize;
                    // One byte per character, so status bytes come through unchanged.
                    port.Encoding = Encoding.GetEncoding(28591);
                    // The field is set only after Open succeeds. If Open throws, serialPort stays
                    // null and the next call tries to open the port again.
                    port.Open();
                    serialPort = port;
                    Logger.Log(GetType().ToString(), LogLevel.Info, "Port open: " + port.PortName);
                }
            }
            base.OpenPort(forceReconnect);
        }

        public override void ClosePort()
        {
            if (serialPort != null)
            {
                serialPort.Close();
                // Clearing the reference makes IsOpen false and lets the next OpenPort build a
                // fresh port.
                serialPort = null;
            }
            base.ClosePort();
        }

        public override bool IsOpen()
        {
            return serialPort != null;
        }

        public override string PortWrite(TraceLevel traceLevel, string name, string message, string comment, int writeTimeout, string endOfString)
        {
            if (LineOptions.IsActive())
            {
                Logging(traceLevel, message, false, true, comment);
                OpenPort(false);
                // A timeout of zero or less falls back to the option value. The value set here
                // stays on the port for later writes.
                serialPort.WriteTimeout = writeTimeout > 0 ? writeTimeout : LineOptions.WriteTimeout;
                // An empty endOfString means the option terminator is used. Example: message "VOLT
                // 5" with terminator "\n" sends "VOLT 5\n". The method returns an empty string in
                // every case.
                serialPort.Write(message + (endOfString != string.Empty ? endOfString : LineOptions.EndOfString));
            }
            return string.Empty;
        }

        public override string PortRead(TraceLevel traceLevel, string name, string comment, int readTimeout, int count, string endOfString, bool throwTimeoutException, string messageType)
        {
            if (!LineOptions.IsActive())
            {
                return string.Empty;
            }
            OpenPort(false);
            string terminator = endOfString != string.Empty ? endOfString : LineOptions.EndOfString;
            int timeout = readTimeout > 0 ? readTimeout : LineOptions.ReadTimeout;
            StringBuilder response = new StringBuilder();
            DateTime end = DateTime.Now.AddMilliseconds(timeout);
            // A count above zero reads exactly that many characters. A count of zero reads until
            // the text ends with the terminator. With a count of zero and an empty terminator,
            // only the deadline ends the loop.
            while (count > 0 ? response.Length < count : (terminator == string.Empty || !response.ToString().EndsWith(terminator)))
            {
                // The deadline covers the whole read, not each byte. Without
                // throwTimeoutException, the partial text is logged and returned as if it were
                // complete.
                if (DateTime.Now > end)
                {
                    if (throwTimeoutException)
                    {
                        AddLogLine("Read timeout");
                        throw new TimeoutException("Read timeout, received: " + response);
                    }
                    break;
                }
                if (serialPort.BytesToRead > 0)
                {
                    // Each byte becomes one char with the same code, from 0 to 255.
                    response.Append((char)serialPort.ReadByte());
                }
                else
                {
                    // The 1 ms sleep keeps the poll from spinning at full load while no byte is
                    // waiting.
                    System.Threading.Thread.Sleep(1);
                }
            }
            string text = response.ToString();
            // The terminator is removed only in terminator mode. Example: "1.234\r\n" with
            // terminator "\r\n" returns "1.234". In count mode, the characters are returned as
            // received.
            if (count == 0 && terminator != string.Empty && text.EndsWith(terminator))
            {
                text = text.Substring(0, text.Length - terminator.Length);
            }
            Logging(traceLevel, text, false, false, comment);
            return text;
        }

        public override void Clear()
        {
            if (LineOptions.IsActive())
            {
                OpenPort(false);
                // Discarding both buffers drops any unread reply and any unsent command.
                serialPort.DiscardInBuffer();
                serialPort.DiscardOutBuffer();
            }
        }

        public override bool DataAvailable()
        {
            return BytesAvailable() > 0;
        }

        public override int BytesAvailable()
        {
            // This does not open the port; a closed port reports 0.
            return serialPort != null ? serialPort.BytesToRead : 0;
        }
    }
}

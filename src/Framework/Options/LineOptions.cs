using System;
using System.Xml.Serialization;

namespace LORREVEX.Framework.Options
{
    /// <summary>
    /// Options of a communication line: whether it is used, its address (COM port, GPIB board and
    /// primary address) and its serial settings.
    /// </summary>
    [Serializable]
    public class LineOptions : CardParameter
    {
        public LineOptions()
        {
            HardwareActive = true;
            BoardId = 0;
            PrimaryAddress = 1;
            PortNumber = 1;
            Baudrate = "9600";
            DataBits = 8;
            StopBits = (int)System.IO.Ports.StopBits.One;
            ReadTimeout = 1000;
            WriteTimeout = 1000;
            ReadBufferSize = 4096;
            WriteBufferSize = 4096;
            EndOfString = "\n";
        }

        /// <summary>
        /// The line is used; unchecked, nothing is sent.
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// The device is initialised at start when its line is open.
        /// </summary>
        public bool AutoOpen { get; set; }

        /// <summary>
        /// Hardware switch of the program, set at every start; not kept with the setup.
        /// </summary>
        [XmlIgnore]
        public bool HardwareActive { get; set; }

        /// <summary>
        /// The line is a SerIO module.
        /// </summary>
        public bool IsSerIOModul { get; set; }

        /// <summary>
        /// The SerIO module's address is given with each message.
        /// </summary>
        public bool VariableSerIOAddress { get; set; }

        public int BoardId { get; set; }

        public int PrimaryAddress { get; set; }

        public int PortNumber { get; set; }

        public string Baudrate { get; set; }

        /// <summary>
        /// Handshake as System.IO.Ports.Handshake.
        /// </summary>
        public int Handshake { get; set; }

        public int DataBits { get; set; }

        /// <summary>
        /// Stop bits as System.IO.Ports.StopBits.
        /// </summary>
        public int StopBits { get; set; }

        /// <summary>
        /// Parity as System.IO.Ports.Parity.
        /// </summary>
        public int Partiy { get; set; }

        public int ReadTimeout { get; set; }

        public int WriteTimeout { get; set; }

        public int ReadBufferSize { get; set; }

        public int WriteBufferSize { get; set; }

        /// <summary>
        /// Terminator appended to each message written and read up to.
        /// </summary>
        public string EndOfString { get; set; }

        /// <summary>
        /// The line may send: it is active and the hardware is not disabled.
        /// </summary>
        public bool IsActive()
        {
            return Active && HardwareActive;
        }
    }
}

/*
 * Holds the settings for one serial I/O line: an address, a device type, an active flag and a set
 * of nested option objects. The constructor fills the scalar properties from the class constants
 * and creates only the LineOptions object. The digital input, digital output, analog input,
 * trigger and I2C option objects stay null until a caller assigns them. Every property simply
 * reads or writes its field, with no checks.
 */
using System;
using System.ComponentModel;

namespace LORREVEX.Framework.Options
{
    /// <summary>
    /// Binary serialization covers the fields, so any nested option object that is not null must be
    /// serializable too.
    /// </summary>
    [Serializable]
    public class SerIOLineOptions : CardParameter
    {
        // Constants
        private const int SerIOAddressDefault = 0;
        private const string DeviceTypeDefault = "";
        private const bool ActiveDefault = false;

        // Member variables
        int m_SerIOAddress;
        string m_DeviceType;
        bool m_Active;
        /// <summary>
        /// These four fields and m_I2CBaseOptions start as null, so callers must check them before
        /// use.
        /// </summary>
        SerIODigitalInputOptions m_DigitalInputOptions;
        SerIODigitalOutputOptions m_DigitalOutputOptions;
        SerIOAnalogInputOptions m_AnalogInputOptions;
        SerIOTriggerOptions m_SerIOTriggerOptions;
        LineOptions m_LineOptions;
        I2CBaseOptions m_I2CBaseOptions;

        public SerIOLineOptions()
        {
            // Only LineOptions gets an instance here, so it is not null right after construction.
            LineOptions = new LineOptions();
            SerIOAddress = SerIOAddressDefault;
            DeviceType = DeviceTypeDefault;
            Active = ActiveDefault;
        }

        /// <summary>
        /// The attribute uses the same constant the constructor assigns, so the declared default
        /// and the starting value always match.
        /// </summary>
        [DefaultValue(SerIOAddressDefault)]
        public int SerIOAddress
        {
            get { return m_SerIOAddress; }
            set { m_SerIOAddress = value; }
        }

        [DefaultValue(DeviceTypeDefault)]
        public string DeviceType
        {
            get { return m_DeviceType; }
            set { m_DeviceType = value; }
        }

        [DefaultValue(ActiveDefault)]
        public bool Active
        {
            get { return m_Active; }
            set { m_Active = value; }
        }
        public SerIODigitalInputOptions DigitalInputOptions
        {
            get { return m_DigitalInputOptions; }
            set { m_DigitalInputOptions = value; }
        }

        public SerIODigitalOutputOptions DigitalOutputOptions
        {
            get { return m_DigitalOutputOptions; }
            set { m_DigitalOutputOptions = value; }
        }
        public SerIOAnalogInputOptions AnalogInputOptions
        {
            get { return m_AnalogInputOptions; }
            set { m_AnalogInputOptions = value; }
        }

        public SerIOTriggerOptions SerIOTriggerOptions
        {
            get { return m_SerIOTriggerOptions; }
            set { m_SerIOTriggerOptions = value; }
        }

        public LineOptions LineOptions
        {
            get { return m_LineOptions; }
            set { m_LineOptions = value; }
        }

        public I2CBaseOptions I2CBaseOptions
        {
            get { return m_I2CBaseOptions; }
            set { m_I2CBaseOptions = value; }
        }
    }
}

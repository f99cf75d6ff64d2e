/*
 * Holds the parameters of a settings card: an overall voltage and current, a voltage and a current
 * for each of four channels, four on/off flags, names for settings and measurements (overall and
 * per channel), and a count of parallel devices. Every property is a plain wrapper over its own
 * field, with no validation and no side effects. The constructor gives every value but the four
 * flags its starting state. The DefaultValue attributes only describe defaults to tools that read
 * them; they never assign anything.
 */
using System.ComponentModel;

namespace LORREVEX.Options
{
    public class SettingsOptions: LORREVEX.Framework.Options.CardParameter
    {
        #region Private variables

        /// <summary>
        /// The overall voltage and current are double, while the per-channel values below are
        /// decimal, so the two sets use different numeric types.
        /// </summary>
        double voltage;
        double current;
        bool sense;
        bool fan;
        bool autoReset;
        bool autoResetOnEnd;

        /// <summary>
        /// Channels 0 to 3 are separate fields, not an array, so adding a channel means a new
        /// field, property and constructor line.
        /// </summary>
        decimal channel0Voltage;
        decimal channel1Voltage;
        decimal channel2Voltage;
        decimal channel3Voltage;
        decimal channel0Current;
        decimal channel1Current;
        decimal channel2Current;
        decimal channel3Current;

        string settingsName;
        string channel0SettingsName;
        string channel1SettingsName;
        string channel2SettingsName;
        string channel3SettingsName;
        string measurementName;
        string channel0MeasurementName;
        string channel1MeasurementName;
        string channel2MeasurementName;
        string channel3MeasurementName;
        /// <summary>
        /// No range check is applied, so zero or negative counts are stored as given.
        /// </summary>
        int numberParallelDevices;

        #endregion

        #region Public properties

        /// <summary>
        /// The attribute assigns nothing; it matches the constructor's 0.00, so a tool comparing
        /// against it treats an untouched voltage as default.
        /// </summary>
        [DefaultValue(0)]
        public double Voltage
        {
            get { return voltage; }
            set { voltage = value; }
        }

        [DefaultValue(0)]
        public double Current
        {
            get { return current; }
            set { current = value; }
        }

        /// <summary>
        /// Sense, Fan, AutoReset and AutoResetOnEnd are not set in the constructor; they start
        /// false from the bool field default, which agrees with their attributes.
        /// </summary>
        [DefaultValue(false)]
        public bool Sense
        {
            get { return sense; }
            set { sense = value; }
        }

        [DefaultValue(false)]
        public bool Fan
        {
            get { return fan; }
            set { fan = value; }
        }

        [DefaultValue(false)]
        public bool AutoReset
        {
            get { return autoReset; }
            set { autoReset = value; }
        }

        [DefaultValue(false)]
        public bool AutoResetOnEnd
        {
            get { return autoResetOnEnd; }
            set { autoResetOnEnd = value; }
        }

        /// <summary>
        /// The channel properties carry no DefaultValue attribute, so tools that read attributes
        /// find no default for them even though the constructor sets each to 24.
        /// </summary>
        public decimal Channel0Voltage
        {
            get { return channel0Voltage; }
            set { channel0Voltage = value; }
        }

        public decimal Channel1Voltage
        {
            get { return channel1Voltage; }
            set { channel1Voltage = value; }
        }

        public decimal Channel2Voltage
        {
            get { return channel2Voltage; }
            set { channel2Voltage = value; }
        }

        public decimal Channel3Voltage
        {
            get { return channel3Voltage; }
            set { channel3Voltage = value; }
        }

        public decimal Channel0Current
        {
            get { return channel0Current; }
            set { channel0Current = value; }
        }

        public decimal Channel1Current
        {
            get { return channel1Current; }
            set { channel1Current = value; }
        }

        public decimal Channel2Current
        {
            get { return channel2Current; }
            set { channel2Current = value; }
        }

        public decimal Channel3Current
        {
            get { return channel3Current; }
            set { channel3Current = value; }
        }

        public string SettingsName
        {
            get { return settingsName; }
            set { settingsName = value; }
        }

        public string Channel0SettingsName
        {
            get { return channel0SettingsName; }
            set { channel0SettingsName = value; }
        }

        public string Channel1SettingsName
        {
            get { return channel1SettingsName; }
            set { channel1SettingsName = value; }
        }

        public string Channel2SettingsName
        {
            get { return channel2SettingsName; }
            set { channel2SettingsName = value; }
        }

        public string Channel3SettingsName
        {
            get { return channel3SettingsName; }
            set { channel3SettingsName = value; }
        }

        public string MeasurementName
        {
            get { return measurementName; }
            set { measurementName = value; }
        }

        public string Channel0MeasurementName
        {
            get { return channel0MeasurementName; }
            set { channel0MeasurementName = value; }
        }

        public string Channel1MeasurementName
        {
            get { return channel1MeasurementName; }
            set { channel1MeasurementName = value; }
        }

        public string Channel2MeasurementName
        {
            get { return channel2MeasurementName; }
            set { channel2MeasurementName = value; }
        }

        public string Channel3MeasurementName
        {
            get { return channel3MeasurementName; }
            set { channel3MeasurementName = value; }
        }

        /// <summary>
        /// The constructor also sets 1, and the two must change together or the attribute will
        /// misstate the real starting count.
        /// </summary>
        [DefaultValue(1)]
        public int NumberParallelDevices
        {
            get { return numberParallelDevices; }
            set { numberParallelDevices = value; }
        }

        #endregion

        #region Constructors

        public SettingsOptions()
        {
            // DefaultName and CardName come from the base class and are both given the same text
            // here.
            DefaultName = "Settings";
            CardName = "Settings";
            Voltage = 0.00;
            Current = 0.00;
            // All eight channel voltages and currents start at 24; the int literal converts to
            // decimal exactly.
            Channel0Voltage = 24;
            Channel1Voltage = 24;
            Channel2Voltage = 24;
            Channel3Voltage = 24;
            Channel0Current = 24;
            Channel1Current = 24;
            Channel2Current = 24;
            Channel3Current = 24;
            // The name strings start empty rather than null, so a fresh object never holds a null
            // name until a caller assigns one.
            SettingsName = "";
            Channel0SettingsName = "";
            Channel1SettingsName = "";
            Channel2SettingsName = "";
            Channel3SettingsName = "";
            MeasurementName = "";
            Channel0MeasurementName = "";
            Channel1MeasurementName = "";
            Channel2MeasurementName = "";
            Channel3MeasurementName = "";
            NumberParallelDevices = 1;
        }

        #endregion
    }
}

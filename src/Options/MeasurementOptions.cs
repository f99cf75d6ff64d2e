/*
 * Holds the Measurement card's single AutoRead switch, which starts off.
 */
using System.ComponentModel;
using LORREVEX.Framework.Options;
using Strings = LORREVEX.Integration.Strings;

namespace LORREVEX.Options
{
    public class MeasurementOptions : CardParameter
    {
        private bool autoRead;
        /// <summary>
        /// The attribute only marks false as the default; the field starts false because bool
        /// fields do.
        /// </summary>
        [DefaultValue(false)]
        public bool AutoRead
        {
            get { return autoRead; }
            set { autoRead = value; }
        }

        public MeasurementOptions()
        {
            DefaultName = "Measurement";
            CardName = "Measurement";
        }
    }
}

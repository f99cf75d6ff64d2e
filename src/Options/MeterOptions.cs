using System.ComponentModel;
using LORREVEX.Framework.Options;

namespace LORREVEX.Options
{
    /// <summary>
    /// Options of a meter: its scale factor as the index of its menu entry (full scale
    /// 10^(Factor-3)) and whether the scale follows the value.
    /// </summary>
    public class MeterOptions : CardParameter
    {
        public MeterOptions()
        {
            Factor = 4;
            Auto = true;
        }

        [DefaultValue(4)]
        public int Factor { get; set; }

        [DefaultValue(true)]
        public bool Auto { get; set; }
    }
}

/*
 * Option classes for screening box inputs, each inheriting the general in/out card options; only
 * the digital input adds a setting of its own.
 */
using System.Drawing.Design;
using System.Windows.Forms;

namespace LORREVEX.Framework.Options
{
    public class ScreeningBoxDigitalInputOptions : InOutCardOptions
    {
        public double TriggerLevel { get; set; }
        
        public ScreeningBoxDigitalInputOptions()
        {
            TriggerLevel = 2.5;
        }
    }
    public class ScreeningBoxAnalogInputOptions : InOutCardOptions
    {
        public ScreeningBoxAnalogInputOptions()
        {
        }
    }
    public class ScreeningBoxTempSensorOptions : InOutCardOptions
    {
        public ScreeningBoxTempSensorOptions()
        {
        }
    }
}

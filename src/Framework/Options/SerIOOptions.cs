using System;

namespace LORREVEX.Framework.Options
{
    /// <summary>
    /// Digital inputs of a SerIO module.
    /// </summary>
    [Serializable]
    public class SerIODigitalInputOptions
    {
    }

    /// <summary>
    /// Digital outputs of a SerIO module.
    /// </summary>
    [Serializable]
    public class SerIODigitalOutputOptions
    {
    }

    /// <summary>
    /// Analog inputs of a SerIO module.
    /// </summary>
    [Serializable]
    public class SerIOAnalogInputOptions
    {
    }

    /// <summary>
    /// Trigger of a SerIO module.
    /// </summary>
    [Serializable]
    public class SerIOTriggerOptions
    {
    }

    /// <summary>
    /// I2C bus of a SerIO module.
    /// </summary>
    [Serializable]
    public class I2CBaseOptions
    {
    }
}

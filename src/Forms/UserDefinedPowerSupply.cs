/*
 * Implements the PowerSupply hooks by forwarding every call, arguments unchanged, to the user
 * script the ScriptEngine reports as active, so the device protocol lives in that script. The
 * script is looked up on each call, not cached, so switching the active script takes effect on the
 * next operation. Open and close do nothing.
 */
using System;
using LORREVEX.Framework.Forms;

namespace LORREVEX.Forms
{
    /// <summary> 
    /// UserDefinedPowerSupply
    /// </summary>
    public class UserDefinedPowerSupply : PowerSupply
    {
        /// <summary>
        /// Source of the active user script, queried on every hook call.
        /// </summary>
        private readonly ScriptEngine scriptEngine;

        /// <summary> 
        /// Constructor class
        /// </summary>
        /// <param name="communication">Communication line instance</param>
        public UserDefinedPowerSupply(LORREVEX.Framework.Forms.Line communication, ScriptEngine scriptEngine) :
            base(communication)
        {
            this.scriptEngine = scriptEngine;
        }

        /// <summary>
        ///  Handle open event
        /// </summary>
        public override void OnOpen()
        {
        }

        /// <summary>
        ///  Handle close event
        /// </summary>
        public override void OnClose()
        {
        }

        protected override void OnSetPower(double value, int channel, bool powerOn)
        {
            // All seven hooks share this pattern: resolve the script, then pass the arguments
            // through.
            GetPowerSupplyScript().OnSetPower(value, channel, powerOn);
        }

        protected override void OnSetCurrent(double value, int channel, bool powerOn)
        {
            GetPowerSupplyScript().OnSetCurrent(value, channel, powerOn);
        }

        protected override void OnEnable(bool value, int channel)
        {
            GetPowerSupplyScript().OnEnable(value, channel);
        }

        protected override void OnReset(int channel)
        {
            GetPowerSupplyScript().OnReset(channel);
        }

        protected override void OnMeasure(out double voltage, out double current, bool cyclic, int channel)
        {
            GetPowerSupplyScript().OnMeasure(out voltage, out current, cyclic, channel);
        }

        protected override void OnSetSense(bool sense, int channel, bool powerOn)
        {
            GetPowerSupplyScript().OnSetSense(sense, channel, powerOn);
        }

        protected override void OnSetFan(bool fan, int channel, bool powerOn)
        {
            GetPowerSupplyScript().OnSetFan(fan, channel, powerOn);
        }

        /// <summary>
        /// Throws when no script is active or the active one is not a PowerSupplyScript, since the
        /// as-cast yields null in both cases.
        /// </summary>
        private POWERSUPPLY.PowerSupplyScript GetPowerSupplyScript()
        {
            POWERSUPPLY.PowerSupplyScript powerSupplyScript = scriptEngine.GetActiveUserScript() as POWERSUPPLY.PowerSupplyScript;
            if (powerSupplyScript == null) throw new Exception("Can't open user defined power supply, no user script defined.");
            return powerSupplyScript;
        }
    }
}

/*
 * Sets up the framework program for the power-supply application. It names the interface, script,
 * options dialog, options data and main-form types, supplies the help text and license program
 * name, and registers the selectable presets.
 */
namespace LORREVEX
{
    public class PowerSupplyProgram : Framework.Program
    {
        /// <summary>
        /// Chains to the argument constructor with null arguments.
        /// </summary>
        public PowerSupplyProgram() : this(null)
        {
        }

        public PowerSupplyProgram(string[] args)
            : base(args)
        {
            InterfaceType = typeof(POWERSUPPLY.PowerSupplyInterface);
            ScriptType = typeof(POWERSUPPLY.PowerSupplyScript);
            OptionsDialogType = typeof(Options.PowerSupplyOptionsDialog);
            OptionsType = typeof(Options.PowerSupplyOptionsData);
            MainFormType = typeof(Forms.PowerSupplyMainForm);
            Help = Properties.Resources.Help;

            // Registers the presets in groups, with AddPresetSpace calls between the groups.
            AddPreset("Default", Presets.Presets.Default);
            AddPresetSpace();
            AddPreset("Toellner 8805", Presets.Presets.Toellner8805);
            AddPreset("User implemented power supply", Presets.Presets.UserImplementedPowerSupply);
            AddPresetSpace();
            AddPreset("Empty", Presets.Presets.Empty);

            LicenseProgramName = "PWSP";
        }
    }
}

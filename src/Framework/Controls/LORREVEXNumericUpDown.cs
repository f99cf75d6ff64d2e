/*
 * Wraps a WinForms numeric up-down with the same enable rule as the other LORREVEX controls.
 * Enabled, TestMode, AllowedTestMode, UserLevel and AllowedUserLevel each call EnableControl,
 * which updates the base control's Enabled state. The ValueChanged handler mirrors Value into
 * StringValue and DoubleValue, so the virtual interface can read them. The persisted property is
 * Value.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using LORREVEX.Framework.Options;

namespace LORREVEX.Framework.Controls
{
    /// <summary>
    /// Numeric up-down box with the access rule of the LORREVEX controls.
    /// </summary>
    [ToolboxBitmap(typeof(NumericUpDown))]
    public class LORREVEXNumericUpDown : NumericUpDown, IMCDControlsVirtualInterfaceSupport, IMCDControlsPersistValueSupport
    {
        private TestMode allowedTestMode;
        private UserLevel allowedUserLevel;
        private bool enabled;
        private TestMode testMode;
        private UserLevel userLevel;

        public LORREVEXNumericUpDown()
        {
            allowedUserLevel = UserLevel.Operator;
            userLevel = UserLevel.Operator;
            allowedTestMode = TestMode.None;
            testMode = TestMode.None;
            enabled = true;

            // The handler keeps DoubleValue and StringValue in step with Value; they stay at
            // their defaults until the first change.
            ValueChanged += new EventHandler(OnValueChanged);
        }

        #region Accesors

        public TestMode TestMode { get { return testMode; } set { testMode = value; EnableControl(); } }
        /// <summary>
        /// "new" only hides Control.Enabled. A caller that holds the control as a NumericUpDown or
        /// a Control changes the base state directly and skips the rule below.
        /// </summary>
        public new bool Enabled { get { return enabled; } set { enabled = value; EnableControl(); } }
        public TestMode AllowedTestMode { get { return allowedTestMode; } set { allowedTestMode = value; EnableControl(); } }
        public UserLevel UserLevel { get { return userLevel; } set { userLevel = value; EnableControl(); } }
        public UserLevel AllowedUserLevel { get { return allowedUserLevel; } set { allowedUserLevel = value; EnableControl(); } }

        private void EnableControl()
        {
            // The user level and test mode must each be at least their allowed minimum. Changing
            // any of the five inputs recomputes the result, so the order in which they are set
            // does not matter.
            bool enable = (enabled && testMode >= allowedTestMode && userLevel >= allowedUserLevel);
            if (base.Enabled != enable)
                base.Enabled = enable;
        }

        #endregion

        #region IVirtualInterfaceSupport Implementations

        public string Event
        {
            get { return "ValueChanged"; }
        }

        public string SetEvent { get; set; }
        public string SetValue { get; set; }
        public string SetString { get; set; }

        public double DoubleValue { get; set; }
        public string StringValue { get; set; }

        private void OnValueChanged(object sender, EventArgs e)
        {
            // The invariant culture keeps a dot as the decimal mark on every locale. Example: a
            // Value of 1.5 gives "1.5" even where the system would write "1,5".
            StringValue = Value.ToString(CultureInfo.InvariantCulture);
            // Value is a decimal. The cast to double can round values that have more digits than a
            // double holds.
            DoubleValue = (double) Value;
        }

        #endregion

        #region IMCDControlsPersistValueSupport Implementations

        public bool Persistent { get; set; }

        public string PersistentProperty
        {
            get { return "Value"; }
        }

        #endregion
    }
}

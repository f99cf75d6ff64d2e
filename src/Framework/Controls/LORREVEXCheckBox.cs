/*
 * Wraps a WinForms check box with the same enable rule as the other LORREVEX controls. Enabled,
 * TestMode, AllowedTestMode, UserLevel and AllowedUserLevel each call EnableControl when set. A
 * CheckedChanged handler attached in the constructor copies the checked state into StringValue and
 * DoubleValue. The persisted property is Checked.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using LORREVEX.Framework.Options;

namespace LORREVEX.Framework.Controls
{
    /// <summary>
    /// Check box with the access rule of the LORREVEX controls.
    /// </summary>
    [ToolboxBitmap(typeof(CheckBox))]
    public class LORREVEXCheckBox : CheckBox, IMCDControlsVirtualInterfaceSupport, IMCDControlsPersistValueSupport
    {
        private TestMode allowedTestMode;
        private UserLevel allowedUserLevel;
        private bool enabled;
        private TestMode testMode;
        private UserLevel userLevel;

        public LORREVEXCheckBox()
        {
            allowedUserLevel = UserLevel.Operator;
            userLevel = UserLevel.Operator;
            allowedTestMode = TestMode.None;
            testMode = TestMode.None;
            enabled = true;

            // This handler is attached in the constructor, ahead of any handler added later, so
            // later handlers already see the updated DoubleValue and StringValue.
            CheckedChanged += new EventHandler(OnCheckedChanged);
        }

        #region Accesors

        public TestMode TestMode { get { return testMode; } set { testMode = value; EnableControl(); } }
        public new bool Enabled { get { return enabled; } set { enabled = value; EnableControl(); } }
        public TestMode AllowedTestMode { get { return allowedTestMode; } set { allowedTestMode = value; EnableControl(); } }
        public UserLevel UserLevel { get { return userLevel; } set { userLevel = value; EnableControl(); } }
        public UserLevel AllowedUserLevel { get { return allowedUserLevel; } set { allowedUserLevel = value; EnableControl(); } }

        private void EnableControl()
        {
            // The control is enabled only when all three conditions hold. For example, a TestMode
            // below AllowedTestMode disables it even though Enabled is true.
            bool enable = (enabled && testMode >= allowedTestMode && userLevel >= allowedUserLevel);
            if (base.Enabled != enable)
                base.Enabled = enable;
        }

        #endregion

        #region IVirtualInterfaceSupport Implementations

        public string Event
        {
            get { return "CheckedChanged"; }
        }

        public string SetEvent { get; set; }
        public string SetValue { get; set; }
        public string SetString { get; set; }

        public double DoubleValue { get; set; }
        public string StringValue { get; set; }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            // Checked.ToString gives "True" or "False". Until the first change, StringValue is
            // null and DoubleValue is 0.
            StringValue = Checked.ToString();

            // A checked box gives 1 and an unchecked box gives 0.
            DoubleValue = Checked ? 1 : 0;
        }

        #endregion

        #region IMCDControlsPersistValueSupport Implementations

        public bool Persistent { get; set; }

        public string PersistentProperty
        {
            get { return "Checked"; }
        }

        #endregion
    }
}

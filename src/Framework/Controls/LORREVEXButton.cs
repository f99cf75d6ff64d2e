/*
 * Wraps a WinForms button so that it is enabled only while the caller's Enabled flag is set and
 * the test mode and user level reach their allowed minimums. Each of those five properties calls
 * EnableControl when set, and EnableControl recomputes the base control's real Enabled state.
 * Event names the button's "Click" event. This class never writes DoubleValue or StringValue, and
 * the persisted property is the caption text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using LORREVEX.Framework.Options;

namespace LORREVEX.Framework.Controls
{
    /// <summary>
    /// Button with the access rule of the LORREVEX controls. DoubleValue and StringValue are
    /// plain properties here: a click carries no value.
    /// </summary>
    [ToolboxBitmap(typeof(Button))]
    public class LORREVEXButton : Button, IMCDControlsVirtualInterfaceSupport, IMCDControlsPersistValueSupport
    {
        private TestMode allowedTestMode;
        private UserLevel allowedUserLevel;
        /// <summary>
        /// This is the requested state, kept apart from base.Enabled, which holds the computed one.
        /// </summary>
        private bool enabled;
        private TestMode testMode;
        private UserLevel userLevel;

        public LORREVEXButton()
        {
            allowedUserLevel = UserLevel.Operator;
            userLevel = UserLevel.Operator;
            allowedTestMode = TestMode.None;
            testMode = TestMode.None;
            enabled = true;
        }

        #region Accesors

        public TestMode TestMode { get { return testMode; } set { testMode = value; EnableControl(); } }
        /// <summary>
        /// "new" only hides Control.Enabled. Code that holds the button as a Control or a Button
        /// sets base.Enabled directly and bypasses the access rule.
        /// </summary>
        public new bool Enabled { get { return enabled; } set { enabled = value; EnableControl(); } }
        public TestMode AllowedTestMode { get { return allowedTestMode; } set { allowedTestMode = value; EnableControl(); } }
        public UserLevel UserLevel { get { return userLevel; } set { userLevel = value; EnableControl(); } }
        public UserLevel AllowedUserLevel { get { return allowedUserLevel; } set { allowedUserLevel = value; EnableControl(); } }

        /// <summary>
        /// The enums are compared by their underlying order. Example: if AllowedUserLevel is set
        /// above the current UserLevel, the button stays disabled while Enabled is true. Raising
        /// UserLevel to that level enables it.
        /// </summary>
        private void EnableControl()
        {
            bool enable = (enabled && testMode >= allowedTestMode && userLevel >= allowedUserLevel);
            // Writing only on a change avoids raising EnabledChanged when nothing has changed.
            if (base.Enabled != enable)
                base.Enabled = enable;
        }

        #endregion

        #region IVirtualInterfaceSupport Implementations

        public string Event
        {
            get { return "Click"; }
        }

        public string SetEvent { get; set; }
        public string SetValue { get; set; }
        public string SetString { get; set; }

        public double DoubleValue { get; set; }
        public string StringValue { get; set; }

        #endregion

        #region IMCDControlsPersistValueSupport Implementations

        public bool Persistent { get; set; }

        public string PersistentProperty
        {
            get { return "Text"; }
        }

        #endregion
    }
}

/*
 * Wraps a ListView so that its effective enabled state depends on three inputs: a flag the caller
 * sets, the current test mode measured against a required minimum, and the current user level
 * measured against a required minimum.
 */
using System.Windows.Forms;
using LORREVEX.Framework.Options;

namespace LORREVEX.Framework.Controls
{
    public class LORREVEXListView : ListView
    {
        private TestMode allowedTestMode;
        private UserLevel allowedUserLevel;
        private bool enabled;
        private TestMode testMode;
        private UserLevel userLevel;

        public LORREVEXListView()
        {
            allowedUserLevel = UserLevel.Operator;
            userLevel = UserLevel.Operator;
            allowedTestMode = TestMode.None;
            testMode = TestMode.None;
            enabled = true;
        }

        #region Accesors

        public TestMode TestMode { get { return testMode; } set { testMode = value; EnableControl(); } }
        public new bool DoubleBuffered { get { return base.DoubleBuffered; } set { base.DoubleBuffered = value; } }

        /// <summary>
        /// This hides the base property, so the getter returns the requested flag rather than the
        /// effective state; code that holds the control as a plain Control reads and writes
        /// base.Enabled directly.
        /// </summary>
        public new bool Enabled { get { return enabled; } set { enabled = value; EnableControl(); } }
        public TestMode AllowedTestMode { get { return allowedTestMode; } set { allowedTestMode = value; EnableControl(); } }
        public UserLevel UserLevel { get { return userLevel; } set { userLevel = value; EnableControl(); } }
        public UserLevel AllowedUserLevel { get { return allowedUserLevel; } set { allowedUserLevel = value; EnableControl(); } }

        private void EnableControl()
        {
            // The comparisons follow enum order. With the defaults (Operator against Operator,
            // None against None) only the flag decides; raising AllowedUserLevel above UserLevel
            // disables the control even while Enabled is true.
            bool enable = (enabled && testMode >= allowedTestMode && userLevel >= allowedUserLevel);
            if (base.Enabled != enable)
                base.Enabled = enable;
        }

        #endregion
    }
}

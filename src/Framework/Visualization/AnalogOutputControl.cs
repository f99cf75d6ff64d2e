using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using LORREVEX.Framework.Controls;
using LORREVEX.Framework.Options;

namespace LORREVEX.Framework.Visualization
{
    /// <summary>
    /// Numeric set point: the comment on the left, an optional index, the value box and the unit
    /// (or a range selector) on the right. StateChanged is raised whenever the value changes, by
    /// the user or by code.
    /// </summary>
    public class AnalogOutputControl : UserControl, IMCDControlsVirtualInterfaceSupport, IMCDControlsPersistValueSupport
    {
        private const int IndexPanelWidth = 20;

        private readonly Label indexLabel = new Label { TextAlign = ContentAlignment.MiddleLeft };
        private readonly Label commentLabel = new Label { TextAlign = ContentAlignment.MiddleLeft };
        private readonly NumericUpDown valueNumericUpDown = new NumericUpDown();
        private readonly Label unitLabel = new Label { TextAlign = ContentAlignment.MiddleLeft };
        private readonly ComboBox rangeComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        private TestMode allowedTestMode;
        private UserLevel allowedUserLevel;
        private bool enabled;
        private TestMode testMode;
        private UserLevel userLevel;

        private bool commentVisible = true;
        private bool indexVisible;
        private bool unitVisible = true;
        private bool rangeVisible;
        private int index;
        private int valuePanelWidth = 85;
        private int unitPanelWidth = 24;
        private Range range;
        private Range[] ranges = new Range[0];
        private int rangeIndex;

        /// <summary>
        /// Defaults of Operator level and TestMode.None make the control enabled until stricter
        /// requirements are set. The value box starts at 0 within 0..100.
        /// </summary>
        public AnalogOutputControl()
        {
            allowedUserLevel = UserLevel.Operator;
            userLevel = UserLevel.Operator;
            allowedTestMode = TestMode.None;
            testMode = TestMode.None;
            enabled = true;

            AutoScaleMode = AutoScaleMode.None;
            indexLabel.Text = "0";
            Controls.AddRange(new Control[] { indexLabel, commentLabel, valueNumericUpDown, unitLabel, rangeComboBox });
            valueNumericUpDown.ValueChanged += new System.EventHandler(OnValueChanged);
            rangeComboBox.SelectedIndexChanged += new System.EventHandler(OnRangeSelected);
            LayoutControls();
        }

        /// <summary>
        /// Raised when the value changes: typed or stepped by the user, set through Value, or
        /// pulled into a narrowed Minimum..Maximum.
        /// </summary>
        public event EventHandler StateChanged;

        #region Accesors

        public TestMode TestMode { get { return testMode; } set { testMode = value; EnableControl(); } }
        /// <summary>
        /// Hides Control.Enabled so that callers set the wish flag only; the real enabled state is
        /// always recomputed from it and the access settings.
        /// </summary>
        public new bool Enabled { get { return enabled; } set { enabled = value; EnableControl(); } }
        public TestMode AllowedTestMode { get { return allowedTestMode; } set { allowedTestMode = value; EnableControl(); } }
        public UserLevel UserLevel { get { return userLevel; } set { userLevel = value; EnableControl(); } }
        public UserLevel AllowedUserLevel { get { return allowedUserLevel; } set { allowedUserLevel = value; EnableControl(); } }

        /// <summary>
        /// Enabled is true only when the Enabled flag is set and both the test mode and the user
        /// level reach their allowed minimums; any one short of it disables the control.
        /// </summary>
        private void EnableControl()
        {
            bool enable = (enabled && testMode >= allowedTestMode && userLevel >= allowedUserLevel);
            if (base.Enabled != enable)
                base.Enabled = enable;
        }

        /// <summary>
        /// The set point. Setting a value outside Minimum..Maximum throws
        /// ArgumentOutOfRangeException and leaves the value unchanged.
        /// </summary>
        public decimal Value
        {
            get { return valueNumericUpDown.Value; }
            set
            {
                if (value < Minimum || value > Maximum)
                    throw new ArgumentOutOfRangeException("value", value, "The value must lie between " + Minimum + " and " + Maximum + ".");
                valueNumericUpDown.Value = value;
            }
        }

        /// <summary>
        /// Upper limit of the value. A value above a new maximum is lowered to it, which raises
        /// StateChanged; a minimum above it is lowered too.
        /// </summary>
        public decimal Maximum { get { return valueNumericUpDown.Maximum; } set { valueNumericUpDown.Maximum = value; } }
        /// <summary>
        /// Lower limit of the value. A value below a new minimum is raised to it, which raises
        /// StateChanged; a maximum below it is raised too.
        /// </summary>
        public decimal Minimum { get { return valueNumericUpDown.Minimum; } set { valueNumericUpDown.Minimum = value; } }
        /// <summary>Step of the up and down buttons and arrow keys.</summary>
        public decimal Increment { get { return valueNumericUpDown.Increment; } set { valueNumericUpDown.Increment = value; } }
        /// <summary>Number of decimals shown in the value box.</summary>
        public byte DecimalPlaces { get { return (byte) valueNumericUpDown.DecimalPlaces; } set { valueNumericUpDown.DecimalPlaces = value; } }
        /// <summary>When set, the value cannot be typed in (the up and down buttons still step it).</summary>
        public bool ReadOnly { get { return valueNumericUpDown.ReadOnly; } set { valueNumericUpDown.ReadOnly = value; } }

        /// <summary>Text shown left of the value box.</summary>
        public string Comment { get { return commentLabel.Text; } set { commentLabel.Text = value; } }
        public bool CommentVisible { get { return commentVisible; } set { commentVisible = value; LayoutControls(); } }
        /// <summary>Number shown at the left edge when IndexVisible is set.</summary>
        public int Index { get { return index; } set { index = value; indexLabel.Text = value.ToString(CultureInfo.InvariantCulture); } }
        public bool IndexVisible { get { return indexVisible; } set { indexVisible = value; LayoutControls(); } }
        /// <summary>The control's default name; kept only, not shown.</summary>
        public string DefaultName { get; set; }

        /// <summary>
        /// The current range, whose unit is shown right of the value box. It follows
        /// Ranges[RangeIndex] whenever that exists.
        /// </summary>
        public Range Range { get { return range; } set { range = value; ShowRange(); } }
        /// <summary>The ranges to choose from; null is taken as none.</summary>
        public Range[] Ranges
        {
            get { return ranges; }
            set
            {
                ranges = value ?? new Range[0];
                rangeComboBox.Items.Clear();
                foreach (Range r in ranges)
                    rangeComboBox.Items.Add(r == null ? string.Empty : r.Unit);
                ShowRange();
            }
        }
        /// <summary>Index of the current range in Ranges.</summary>
        public int RangeIndex { get { return rangeIndex; } set { rangeIndex = value; ShowRange(); } }
        /// <summary>When set, the unit panel is a list of the ranges' units to choose from.</summary>
        public bool RangeVisible { get { return rangeVisible; } set { rangeVisible = value; LayoutControls(); } }
        /// <summary>Shows or hides the unit panel.</summary>
        public bool UnitVisible { get { return unitVisible; } set { unitVisible = value; LayoutControls(); } }
        /// <summary>Width of the value box in pixels.</summary>
        public int ValuePanelWidth { get { return valuePanelWidth; } set { valuePanelWidth = value; LayoutControls(); } }
        /// <summary>Width of the unit panel in pixels.</summary>
        public int UnitPanelWidth { get { return unitPanelWidth; } set { unitPanelWidth = value; LayoutControls(); } }

        #endregion

        #region Layout

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutControls();
        }

        /// <summary>
        /// From the left: index, comment (taking the width left over), value box of
        /// ValuePanelWidth, unit panel of UnitPanelWidth at the right edge. Without a comment the
        /// value box takes the left-over width.
        /// </summary>
        private void LayoutControls()
        {
            int h = ClientSize.Height, left = 0, right = ClientSize.Width;
            indexLabel.Visible = indexVisible;
            commentLabel.Visible = commentVisible;
            unitLabel.Visible = unitVisible && !rangeVisible;
            rangeComboBox.Visible = unitVisible && rangeVisible;
            if (unitVisible)
            {
                right = Math.Max(0, right - unitPanelWidth);
                unitLabel.SetBounds(right, 0, unitPanelWidth, h);
                rangeComboBox.SetBounds(right, (h - rangeComboBox.Height) / 2, unitPanelWidth, rangeComboBox.Height);
            }
            if (indexVisible)
            {
                indexLabel.SetBounds(0, 0, IndexPanelWidth, h);
                left = IndexPanelWidth;
            }
            int valueLeft = commentVisible ? Math.Max(left, right - valuePanelWidth) : left;
            commentLabel.SetBounds(left, 0, valueLeft - left, h);
            valueNumericUpDown.SetBounds(valueLeft, (h - valueNumericUpDown.Height) / 2, Math.Max(0, right - valueLeft), valueNumericUpDown.Height);
        }

        /// <summary>
        /// Takes Ranges[RangeIndex] as the current range when it exists and shows its unit.
        /// </summary>
        private void ShowRange()
        {
            bool inRanges = rangeIndex >= 0 && rangeIndex < ranges.Length;
            if (inRanges)
                range = ranges[rangeIndex];
            unitLabel.Text = range == null ? string.Empty : range.Unit;
            int selected = inRanges ? rangeIndex : -1;
            if (rangeComboBox.SelectedIndex != selected)
                rangeComboBox.SelectedIndex = selected;
        }

        private void OnRangeSelected(object sender, EventArgs e)
        {
            if (rangeComboBox.SelectedIndex >= 0)
                RangeIndex = rangeComboBox.SelectedIndex;
        }

        #endregion

        #region IVirtualInterfaceSupport Implementations

        public string Event
        {
            get { return "StateChanged"; }
        }

        public string SetEvent { get; set; }
        public string SetValue { get; set; }
        public string SetString { get; set; }

        public double DoubleValue { get; set; }
        public string StringValue { get; set; }

        private void OnValueChanged(object sender, EventArgs e)
        {
            DoubleValue = (double) Value;
            StringValue = Value.ToString(CultureInfo.InvariantCulture);
            StateChanged?.Invoke(this, e);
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

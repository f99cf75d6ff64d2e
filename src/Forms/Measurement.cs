/*
 * Reads voltage and current for one channel from the power supply and passes them to the two
 * meters, the chart and the label. The measure button calls Measure with cyclic false. A 1 s timer
 * calls it with cyclic true while the AutoRead check box is checked, and the check box stores its
 * state in the measurement options. Reset unchecks the box, which stops the timer, and
 * Deinitialize stops the timer before the base tears down.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LORREVEX.Framework.Forms;
using LORREVEX.Framework.Logger;
using LORREVEX.Framework.Options;
using LORREVEX.Options;

namespace LORREVEX.Forms
{
    /// <summary>
    /// The measurement of a channel: measures once on request and every second while AutoRead
    /// is on, and shows the values on the voltage and current meters and in the chart. Errors
    /// are logged.
    /// </summary>
    public class Measurement : Card
    {
        private readonly PowerSupply powerSupply;
        private readonly MeasurementOptions measurementOptions;
        private readonly ScaledAnalogMeter voltageMeter;
        private readonly ScaledAnalogMeter currentMeter;
        /// <summary>
        /// The meters and the chart are passed in by the caller, and this class only writes values
        /// to them.
        /// </summary>
        private readonly Chart chart;
        private readonly int channel;

        public Measurement(Logger logger, Trace trace, PowerSupply powerSupply, MeasurementOptions measurementOptions, ScaledAnalogMeter voltageMeter, ScaledAnalogMeter currentMeter, Chart chart, int channel)
            : base(logger, trace, measurementOptions.CardName, -1, measurementOptions)
        {
            this.powerSupply = powerSupply;
            this.measurementOptions = measurementOptions;
            this.voltageMeter = voltageMeter;
            this.currentMeter = currentMeter;
            this.chart = chart;
            this.channel = channel;
            InitializeComponent();
            // This runs after InitializeComponent so the CheckedChanged handler is already
            // attached. If the saved option is on, the change from false to true starts the timer
            // at once. If it is off, nothing fires.
            autoReadCheckBox.Checked = measurementOptions.AutoRead;
        }

        /// <summary>
        /// Measures voltage and current and shows them; an error is logged.
        /// </summary>
        /// <param name="cyclic">The measurement is one of the cyclic ones.</param>
        public void Measure(bool cyclic)
        {
            // Every failure is caught here, so a failing cyclic read does not stop the timer. The
            // next tick tries again, and the label shows the latest error text.
            try
            {
                double voltage;
                double current;
                powerSupply.Measure(out voltage, out current, cyclic, channel);
                voltageMeter.SetValue(voltage, "V", true);
                currentMeter.SetValue(current, "A", true);
                // The chart stamps the values with the current time and drops points older than
                // its interval.
                chart.AddMeasurement(voltage, current);
                valueLabel.Text = string.Format("{0:0.000} V   {1:0.000} A", voltage, current);
            }
            catch (Exception e)
            {
                valueLabel.Text = e.Message;
                Logger.Log(GetType().ToString(), LogLevel.Error, e);
                Logger.Log(GetType().ToString(), LogLevel.ErrorTrace, e.StackTrace);
            }
        }

        /// <summary>
        /// Stops the cyclic measurement and clears the values.
        /// </summary>
        public void Reset()
        {
            // Unchecking fires the handler, which disables the timer and stores AutoRead off in
            // the options. The chart keeps its points.
            autoReadCheckBox.Checked = false;
            voltageMeter.SetValue(0, "V", true);
            currentMeter.SetValue(0, "A", true);
            valueLabel.Text = string.Empty;
        }

        public override void Deinitialize()
        {
            // The timer is stopped first so that no tick calls Measure while the base is being
            // deinitialized.
            timer.Stop();
            base.Deinitialize();
        }

        private void MeasureButtonClick(object sender, EventArgs e)
        {
            Measure(false);
        }

        private void AutoReadCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            measurementOptions.AutoRead = autoReadCheckBox.Checked;
            // This is a Windows Forms timer, so each tick and its power supply read run on the UI
            // thread.
            timer.Enabled = autoReadCheckBox.Checked;
        }

        private void TimerTick(object sender, EventArgs e)
        {
            Measure(true);
        }

        #region designer
        private Button measureButton;
        private CheckBox autoReadCheckBox;
        private Label valueLabel;
        private Timer timer;
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            measureButton = new Button();
            autoReadCheckBox = new CheckBox();
            valueLabel = new Label();
            timer = new Timer(components);
            SuspendLayout();
            // 
            // measureButton
            // 
            measureButton.Location = new Point(4, 4);
            measureButton.Name = "measureButton";
            measureButton.Size = new Size(100, 30);
            measureButton.Text = "Measure";
            measureButton.Click += MeasureButtonClick;
            // 
            // autoReadCheckBox
            // 
            autoReadCheckBox.Location = new Point(112, 8);
            autoReadCheckBox.Name = "autoReadCheckBox";
            autoReadCheckBox.Size = new Size(100, 24);
            autoReadCheckBox.Text = "AutoRead";
            autoReadCheckBox.CheckedChanged += AutoReadCheckBoxCheckedChanged;
            // 
            // valueLabel
            // 
            valueLabel.Font = new Font("Arial", 12F, FontStyle.Bold);
            valueLabel.Location = new Point(4, 40);
            valueLabel.Name = "valueLabel";
            valueLabel.Size = new Size(300, 24);
            // 
            // timer
            // 
            timer.Interval = 1000;
            timer.Tick += TimerTick;
            // 
            // Measurement
            // 
            ClientSize = new Size(320, 70);
            Controls.Add(measureButton);
            Controls.Add(autoReadCheckBox);
            Controls.Add(valueLabel);
            Name = "Measurement";
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // The container owns the timer, so disposing it also disposes the timer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}

/*
 * Keeps a rolling window of set points and measurements for one channel and paints them as step
 * lines. AddSettings and AddMeasurement append time-stamped values to the four lists held in the
 * chart options, trim each list to the last Interval seconds and invalidate the panel. The panel's
 * paint handler then scales voltage and current separately and draws each list through Draw and X.
 * The lists are shared state between the adding calls and painting, and they are trimmed only when
 * a value is added to them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LORREVEX.Framework.Forms;
using LORREVEX.Framework.Logger;
using LORREVEX.Options;

namespace LORREVEX.Forms
{
    /// <summary>
    /// The chart of a channel: set points (aim voltage, maximum current) and measured voltage and
    /// current over the last Interval seconds. The points live in the chart options and so are
    /// kept with the setup; older points are dropped.
    /// </summary>
    public class Chart : Card
    {
        /// <summary>
        /// Static, so every chart shares these pens. The set-point series are drawn 2 px wide in
        /// light colours and before the measured series, so the thin measured lines stay visible on
        /// top.
        /// </summary>
        private static readonly Pen AimVoltagePen = new Pen(Color.LightBlue, 2);
        private static readonly Pen MaximumCurrentPen = new Pen(Color.Pink, 2);
        /// <summary>
        /// Holds the four point lists and Interval; the same object goes to the base Card as its
        /// options.
        /// </summary>
        private readonly ChartOptions chartOptions;

        public Chart(Logger logger, Trace trace, ChartOptions chartOptions, string title)
            : base(logger, trace, title, -1, chartOptions)
        {
            this.chartOptions = chartOptions;
            InitializeComponent();
        }

        /// <summary>
        /// Records the set points: the aim voltage and the maximum current.
        /// </summary>
        public void AddSettings(double voltage, double current)
        {
            Add(chartOptions.AimVoltageDataPoints, voltage);
            Add(chartOptions.MaximumCurrentDataPoints, current);
            chartPanel.Invalidate();
        }

        /// <summary>
        /// Records a measured voltage and current.
        /// </summary>
        public void AddMeasurement(double voltage, double current)
        {
            Add(chartOptions.VoltageDataPoints, voltage);
            Add(chartOptions.CurrentDataPoints, current);
            chartPanel.Invalidate();
        }

        /// <summary>
        /// A list is trimmed only here, so a series that stops getting values keeps its old points
        /// until its next Add. Painting pins those old points to the left edge. Example: with
        /// Interval 60, a point stamped 61 s before now is removed, and one stamped 59 s before now
        /// is kept.
        /// </summary>
        private void Add(List<DataPoint> points, double value)
        {
            long now = DateTime.Now.Ticks;
            points.Add(new DataPoint(now, value));
            long first = now - TimeSpan.FromSeconds(chartOptions.Interval).Ticks;
            // The comparison is strict, so a point stamped exactly at the cutoff stays.
            points.RemoveAll(point => point.DateTime < first);
        }

        private void ChartPanelPaint(object sender, PaintEventArgs e)
        {
            // The margins leave 50 px on each side for the scale labels and 20 px above and below.
            // Example: a 500 x 250 panel gives the area (50, 20, 400, 210).
            Rectangle area = new Rectangle(50, 20, chartPanel.Width - 100, chartPanel.Height - 40);
            // A panel narrower than 100 px or lower than 40 px draws nothing, not even the frame.
            if (area.Width <= 0 || area.Height <= 0)
            {
                return;
            }
            Graphics graphics = e.Graphics;
            graphics.DrawRectangle(Pens.Gray, area);
            // The window ends at paint time, so the chart only scrolls when it repaints, which
            // happens after an Add or a resize.
            long end = DateTime.Now.Ticks;
            long start = end - TimeSpan.FromSeconds(chartOptions.Interval).Ticks;
            // Each scale covers both the measured and the set series of its quantity, so a set
            // point above every measurement still fits inside the area.
            double voltageMaximum = Maximum(chartOptions.VoltageDataPoints, chartOptions.AimVoltageDataPoints);
            double currentMaximum = Maximum(chartOptions.CurrentDataPoints, chartOptions.MaximumCurrentDataPoints);
            graphics.DrawString(voltageMaximum.ToString("0.###") + " V", Font, Brushes.Blue, 2, area.Top);
            graphics.DrawString(currentMaximum.ToString("0.###") + " A", Font, Brushes.Red, area.Right + 2, area.Top);
            // The bottom-left label marks the window start as negative seconds; for example,
            // Interval 60 gives "-60 s".
            graphics.DrawString(-chartOptions.Interval + " s", Font, Brushes.Black, area.Left, area.Bottom + 2);
            Draw(graphics, area, start, end, voltageMaximum, chartOptions.AimVoltageDataPoints, AimVoltagePen);
            Draw(graphics, area, start, end, currentMaximum, chartOptions.MaximumCurrentDataPoints, MaximumCurrentPen);
            Draw(graphics, area, start, end, voltageMaximum, chartOptions.VoltageDataPoints, Pens.Blue);
            Draw(graphics, area, start, end, currentMaximum, chartOptions.CurrentDataPoints, Pens.Red);
        }

        /// <summary>
        /// Returns the top of the scale: the largest value of either list plus 10 % headroom. If
        /// both lists are empty or hold no positive value, it returns 1.
        /// </summary>
        private static double Maximum(List<DataPoint> measured, List<DataPoint> set)
        {
            double maximum = 0;
            foreach (DataPoint point in measured)
            {
                maximum = Math.Max(maximum, point.Value);
            }
            foreach (DataPoint point in set)
            {
                maximum = Math.Max(maximum, point.Value);
            }
            // Example: a largest value of 12 gives a scale top of 13.2, and a largest value of 0
            // gives 1.
            return maximum > 0 ? maximum * 1.1 : 1;
        }

        /// <summary>
        /// Draws a series as steps: each value holds until the next one, the last until now.
        /// </summary>
        private static void Draw(Graphics graphics, Rectangle area, long start, long end, double maximum, List<DataPoint> points, Pen pen)
        {
            List<PointF> line = new List<PointF>();
            for (int i = 0; i < points.Count; i++)
            {
                // A value of 0 maps to the bottom edge and the scale maximum maps to the top.
                // Example: with bottom 230, height 210, value 6 and maximum 13.2, y = 230 −
                // 6/13.2·210 ≈ 134.5.
                float y = (float)(area.Bottom - points[i].Value / maximum * area.Height);
                line.Add(new PointF(X(area, start, end, points[i].DateTime), y));
                // Each point adds two vertices at the same height, at its own time and at the next
                // point's time (or at the window end for the last point). This is what makes the
                // steps.
                long next = i + 1 < points.Count ? points[i + 1].DateTime : end;
                line.Add(new PointF(X(area, start, end, next), y));
            }
            // DrawLines needs two or more vertices. One point already gives two, so only an empty
            // list is skipped.
            if (line.Count > 1)
            {
                graphics.DrawLines(pen, line.ToArray());
            }
        }

        /// <summary>
        /// Maps a time linearly from start..end onto area.Left..area.Right, and clamps earlier
        /// times to the left edge. Example: with Interval 60, area.Left 50 and width 400, a point
        /// 15 s old gives 50 + 45/60·400 = 350.
        /// </summary>
        private static float X(Rectangle area, long start, long end, long ticks)
        {
            return area.Left + (float)((double)(Math.Max(ticks, start) - start) / (end - start) * area.Width);
        }

        #region designer
        private Panel chartPanel;

        /// <summary>
        /// Resizing invalidates the panel because the plot area and every coordinate depend on the
        /// panel's size.
        /// </summary>
        private void InitializeComponent()
        {
            chartPanel = new DoubleBufferedPanel();
            SuspendLayout();
            chartPanel.BackColor = Color.White;
            chartPanel.Dock = DockStyle.Fill;
            chartPanel.Name = "chartPanel";
            chartPanel.Paint += ChartPanelPaint;
            chartPanel.Resize += (sender, e) => chartPanel.Invalidate();
            ClientSize = new Size(500, 250);
            Controls.Add(chartPanel);
            Name = "Chart";
            ResumeLayout(false);
        }

        /// <summary>
        /// A panel that paints without flicker.
        /// </summary>
        private class DoubleBufferedPanel : Panel
        {
            public DoubleBufferedPanel()
            {
                DoubleBuffered = true;
            }
        }
        #endregion
    }
}

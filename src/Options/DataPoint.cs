namespace LORREVEX.Options
{
    using System;

    [Serializable]
    public class DataPoint
    {
        private double dataValue;
        private long dateTimeTicks;

        public double Value { get => dataValue; set => dataValue = value; }
        /// <summary>
        /// Holds a tick count rather than a System.DateTime, so callers convert with the
        /// DateTime(long) constructor and the Ticks property.
        /// </summary>
        public long DateTime { get => dateTimeTicks; set => dateTimeTicks = value; }

        public DataPoint()
        {
            // MinValue.Ticks is zero, so a default point sits at tick 0 with value 0.0.
            DateTime = System.DateTime.MinValue.Ticks;
            Value = 0.0;
        }

        public DataPoint(long dateTime, double value)
        {
            DateTime = dateTime;
            Value = value;
        }
    }
}

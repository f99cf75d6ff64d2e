/*
 * Holds the serializable settings of a chart card: four lists of data points for voltage, aimed
 * voltage, current and maximum current, plus an interval. The constructor names the card and
 * creates empty lists, so each list is non-null after construction unless a setter later assigns
 * null.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

using LORREVEX.Framework.Options;

#endregion

namespace LORREVEX.Options
{
    [Serializable]
    public class ChartOptions : CardParameter
    {
        #region Fields

        private List<DataPoint> voltageDataPoints;
        private List<DataPoint> aimVoltageDataPoints;
        private List<DataPoint> currentDataPoints;
        private List<DataPoint> maximumCurrentDataPoints;
        private int interval;

        #endregion

        #region Public Properties

        public List<DataPoint> VoltageDataPoints
        {
            get { return this.voltageDataPoints; }
            set { this.voltageDataPoints = value; }
        }

        public List<DataPoint> AimVoltageDataPoints
        {
            get { return aimVoltageDataPoints; }
            set { aimVoltageDataPoints = value; }
        }

        public List<DataPoint> CurrentDataPoints
        {
            get { return currentDataPoints; }
            set { currentDataPoints = value; }
        }

        public List<DataPoint> MaximumCurrentDataPoints
        {
            get { return maximumCurrentDataPoints; }
            set { maximumCurrentDataPoints = value; }
        }

        /// <summary>
        /// The attribute matches the 3600 set in the constructor. XmlSerializer omits the element
        /// when the value equals this default, so an unchanged interval round-trips as 3600.
        /// </summary>
        [DefaultValue(3600)]
        public int Interval
        {
            get { return interval; }
            set { interval = value; }
        }

        #endregion

        #region Constructors

        public ChartOptions()
            : base()
        {
            this.DefaultName = "Chart";
            this.CardName = "Chart";
            // Creating the lists here means callers can add points without null checks.
            this.VoltageDataPoints = new List<DataPoint>();
            this.AimVoltageDataPoints = new List<DataPoint>();
            this.CurrentDataPoints = new List<DataPoint>();
            this.MaximumCurrentDataPoints = new List<DataPoint>();
            this.Interval = 3600;
        }

        #endregion
    }
}

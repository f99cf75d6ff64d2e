using LORREVEX.Framework.Options;

namespace LORREVEX.Framework.Forms
{
    /// <summary>
    /// A docked window of a device or measurement, with its options, logger and trace, that
    /// answers the virtual interface by name.
    /// </summary>
    public class Card : DockForm
    {
        /// <summary>
        /// Value reported for a name that gives no value.
        /// </summary>
        public const double NoValue = -9.99999999e+08;

        public Card()
        {
        }

        /// <summary>
        /// Creates the card.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="trace">The trace.</param>
        /// <param name="title">The caption.</param>
        /// <param name="instance">Number appended to the caption, or -1 for none.</param>
        /// <param name="cardParameter">The card's options.</param>
        public Card(Logger.Logger logger, Trace trace, string title, int instance, CardParameter cardParameter)
        {
            Logger = logger;
            Trace = trace;
            CardParameter = cardParameter;
            Text = instance >= 0 ? title + " " + instance : title;
        }

        /// <summary>
        /// The card's options.
        /// </summary>
        public CardParameter CardParameter { get; private set; }

        public Logger.Logger Logger { get; private set; }

        public Trace Trace { get; private set; }

        public override string GetPersistString()
        {
            if (CardParameter != null && !string.IsNullOrEmpty(CardParameter.DefaultName))
            {
                return base.GetPersistString() + "," + CardParameter.DefaultName;
            }
            return base.GetPersistString();
        }

        #region virtual interface
        /// <summary>
        /// Fires a named event.
        /// </summary>
        /// <param name="name">Name of the event.</param>
        /// <param name="query">Only tell whether the name is known.</param>
        /// <param name="store">Keep the change without acting on it.</param>
        /// <returns>Number of names handled.</returns>
        public virtual int SetEvent(string name, bool query, bool store)
        {
            return 0;
        }

        /// <summary>
        /// Sets a named value.
        /// </summary>
        /// <returns>Number of names handled.</returns>
        public virtual int SetValue(string name, string value, bool query, bool store)
        {
            return 0;
        }

        /// <summary>
        /// Reads a named value; <see cref="NoValue"/> when there is none.
        /// </summary>
        /// <returns>Number of names handled.</returns>
        public virtual int GetValue(string name, out double value, bool query, bool stored)
        {
            value = NoValue;
            return 0;
        }
        #endregion
    }
}

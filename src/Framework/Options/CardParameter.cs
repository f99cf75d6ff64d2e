using System;

namespace LORREVEX.Framework.Options
{
    /// <summary>
    /// Options of a card: the caption shown and the unique name it is known by.
    /// </summary>
    [Serializable]
    public class CardParameter
    {
        /// <summary>
        /// Caption of the card.
        /// </summary>
        public string CardName { get; set; }

        /// <summary>
        /// Unique name of the card; the main form refuses two cards with the same one.
        /// </summary>
        public string DefaultName { get; set; }

        public CardParameter()
        {
            CardName = string.Empty;
            DefaultName = string.Empty;
        }
    }

    /// <summary>
    /// Options of an input or output card.
    /// </summary>
    public class InOutCardOptions : CardParameter
    {
    }

    /// <summary>
    /// Options of a report view.
    /// </summary>
    public class ReportViewOptions
    {
    }

    /// <summary>
    /// Options of a logic designer.
    /// </summary>
    public class LogicDesignerOptions : CardParameter
    {
    }

    /// <summary>
    /// Options of all logic designers.
    /// </summary>
    public class LogicDesignerBaseOptions
    {
        public int NumberDesigners { get; set; }

        public LogicDesignerOptions[] LogicDesignerOptions { get; set; }

        public LogicDesignerBaseOptions()
        {
            LogicDesignerOptions = new LogicDesignerOptions[0];
        }
    }
}

namespace LORREVEX.Framework.Options
{
    /// <summary>
    /// A measuring or output range: its index and the unit shown with it.
    /// </summary>
    public class Range
    {
        public int Index { get; set; }

        public string Unit { get; set; }

        public Range()
        {
            Unit = string.Empty;
        }
    }
}

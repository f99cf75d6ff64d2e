namespace LORREVEX.Framework.Options
{
    /// <summary>
    /// Class for enxrypted data storage
    /// </summary>
    public class EncryptedSetup : OptionsBase
    {
        /// <summary>
        /// Set independently of Content; nothing here keeps the two in step.
        /// </summary>
        private int _length;
        private byte[][] _content;
        private string _crc32;

        /// <summary>
        /// Length of content in bytes
        /// </summary>
        public int Length
        {
            get { return _length; }
            set { _length = value; }
        }

        /// <summary>
        /// Content of enxryption storage
        /// </summary>
        public byte[][] Content
        {
            get { return _content; }
            set { _content = value; }
        }

        /// <summary>
        /// CRC32 checksum of enxryption storage
        /// </summary>
        public string Crc32
        {
            get { return _crc32; }
            set { _crc32 = value; }
        }

        /// <summary>
        /// Initializes a new instance of the EncryptedSetup class
        /// </summary>
        public EncryptedSetup()
        {
            // Starts with an empty array rather than null, so Content can be enumerated at once;
            // Crc32 starts as eight zero digits, and Length stays 0.
            Content = new byte[0][];
            Crc32 = "00000000";
        }
    }
}

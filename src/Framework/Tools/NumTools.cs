namespace LORREVEX.Framework.Tools
{
    /// <summary>
    /// Number conversions.
    /// </summary>
    public static class NumTools
    {
        /// <summary>
        /// The characters of a text as bytes, one byte per character (its low 8 bits).
        /// </summary>
        public static byte[] StringToByteArray(string text)
        {
            byte[] bytes = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                bytes[i] = (byte)text[i];
            }
            return bytes;
        }
    }
}

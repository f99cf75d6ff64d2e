using System;
using System.IO;
using System.Xml.Serialization;

namespace LORREVEX.Framework.Options
{
    /// <summary>
    /// Base of every setup object. A setup is kept as XML text: public read/write properties are
    /// written, and a property equal to its [DefaultValue] is left out and keeps the value the
    /// constructor gives it when read back.
    /// </summary>
    public class OptionsBase
    {
        /// <summary>
        /// Reads a setup text into a new object of the given type. An empty setup gives the type's
        /// defaults.
        /// </summary>
        /// <param name="setup">Setup text as written by <see cref="SaveToString"/>.</param>
        /// <param name="type">Type of the setup object.</param>
        /// <returns>The setup object.</returns>
        public static OptionsBase LoadFromString(string setup, Type type)
        {
            if (string.IsNullOrEmpty(setup) || setup.Trim().Length == 0)
            {
                return (OptionsBase)Activator.CreateInstance(type);
            }
            using (StringReader reader = new StringReader(setup))
            {
                return (OptionsBase)new XmlSerializer(type).Deserialize(reader);
            }
        }

        /// <summary>
        /// Writes this setup object as XML text.
        /// </summary>
        /// <returns>The setup text.</returns>
        public string SaveToString()
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(GetType()).Serialize(writer, this);
                return writer.ToString();
            }
        }
    }
}

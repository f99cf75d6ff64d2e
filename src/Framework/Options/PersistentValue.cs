namespace LORREVEX.Framework.Options {
    /// <summary>
    /// Pairs a name with a text value; the setters do no checks, so either property can be set to
    /// null.
    /// </summary>
    public class PersistentValue {
        private string name;
        private string valueText;
        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }
        public string Value {
            get {
                return valueText;
            }
            set {
                valueText = value;
            }
        }
        /// <summary>
        /// Both start as empty strings, so a new instance reads as empty text rather than null.
        /// </summary>
        public PersistentValue() {
            this.Value = string.Empty;
            this.Name = string.Empty;
        }
    }
}

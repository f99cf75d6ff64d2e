/*
 * Stores a user screen's options on top of CardParameter: a content string and a list of persisted
 * user-control values, both set by the constructor so neither starts as null.
 */
using System.Collections.Generic;
namespace LORREVEX.Framework.Options
{
    public class UserScreenOptions : CardParameter
    {
        private const string ContentDefault = "";
        private string _content;
        private List<LORREVEX.Framework.Forms.UserControlPersistValue> _userControlPersistValues;

        /// <summary>
        /// Marks the empty string as the default value, which tools that honor this attribute can
        /// compare against the current value.
        /// </summary>
        [System.ComponentModel.DefaultValue(ContentDefault)]
        public string Content
        {
            get { return this._content; }
            set { this._content = value; }
        }

        public List<LORREVEX.Framework.Forms.UserControlPersistValue> UserControlPersistValues
        {
            get { return this._userControlPersistValues; }
            set { this._userControlPersistValues = value; }
        }

        public UserScreenOptions() : base()
        {
            // Callers can add items without a null check, though the setter can still assign null.
            this.UserControlPersistValues = new List<LORREVEX.Framework.Forms.UserControlPersistValue>();
            this.Content = ContentDefault;
        }
    }
}

/*
 * Builds a screen of controls from the line-based layout text in the options. The first field of
 * each line names a type in the namespace and assembly of LORREVEXButton. Controls that support
 * the virtual interface get a handler on their named event, which pushes the control's value and
 * event to the main form. Controls that support persistence get their stored value back when
 * built. Values are copied into the options before each control event and before the content is
 * replaced, so a rebuild restores what the user had set.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using LORREVEX.Framework.Controls;
using LORREVEX.Framework.Options;

namespace LORREVEX.Framework.Forms
{
    /// <summary>
    /// A user screen: controls laid out by its content, one per line
    /// "Type;Name;X;Y;Width;Height;Text;SetEvent;SetValue;Persistent". A control's event sets the
    /// virtual interface value SetValue to the control's value and fires the event SetEvent; the
    /// value of a persistent control ("1") is kept with the setup.
    /// </summary>
    public class UserScreen : Card
    {
        private readonly UserScreenOptions userScreenOptions;
        private readonly MainForm mainForm;
        /// <summary>
        /// True while BuildControls runs; ControlEvent ignores events raised then, such as those
        /// from restoring stored values.
        /// </summary>
        private bool building;

        public UserScreen(Logger.Logger logger, Trace trace, string title, UserScreenOptions userScreenOptions, int index, MainForm mainForm)
            : base(logger, trace, title, index, userScreenOptions)
        {
            this.userScreenOptions = userScreenOptions;
            this.mainForm = mainForm;
            AutoScroll = true;
            ClientSize = new Size(400, 300);
            BuildControls();
        }

        /// <summary>
        /// The screen has an entry in the menus.
        /// </summary>
        public bool ShowInToolsMenu
        {
            get { return true; }
        }

        /// <summary>
        /// Menu path of the entry; null puts it in the Visualization menu.
        /// </summary>
        public string[] MenuTree
        {
            get { return null; }
        }

        /// <summary>
        /// The script engine of the program.
        /// </summary>
        public ScriptEngine ScriptEngine { get; private set; }

        public void SetScriptEngine(ScriptEngine scriptEngine)
        {
            ScriptEngine = scriptEngine;
        }

        /// <summary>
        /// The layout text; setting it rebuilds the controls.
        /// </summary>
        public string Content
        {
            get { return userScreenOptions.Content; }
            set
            {
                // Stores first, so the values of the current controls survive the rebuild and are
                // restored by control name.
                StorePersistentValues();
                userScreenOptions.Content = value;
                BuildControls();
            }
        }

        private void BuildControls()
        {
            building = true;
            Controls.Clear();
            // Splitting on both CR and LF with RemoveEmptyEntries accepts either line ending and
            // skips blank lines.
            foreach (string line in userScreenOptions.Content.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] field = line.Split(';');
                // Split always yields at least one element, so field[0] exists even before the
                // length check; "LORREVEXButton" resolves to that type in the controls' namespace.
                Type type = typeof(LORREVEXButton).Assembly.GetType(typeof(LORREVEXButton).Namespace + "." + field[0].Trim());
                // Lines with an unknown type or fewer than six fields are logged and skipped; a
                // non-numeric position or size makes Convert.ToInt32 throw and ends the build.
                if (type == null || field.Length < 6)
                {
                    Logger.Log(GetType().ToString(), LogLevel.Error, "Invalid user screen line: " + line);
                    continue;
                }
                Control control = (Control)Activator.CreateInstance(type);
                control.Name = field[1];
                // For "LORREVEXButton;start;10;20;80;24;Start;Go;Speed;0" the bounds are
                // (10,20,80,24), the text is "Start", the event Go is fired, the value Speed is
                // set, and the control is not persistent.
                control.Bounds = new Rectangle(Convert.ToInt32(field[2]), Convert.ToInt32(field[3]), Convert.ToInt32(field[4]), Convert.ToInt32(field[5]));
                control.Text = field.Length > 6 ? field[6] : string.Empty;
                IMCDControlsVirtualInterfaceSupport support = control as IMCDControlsVirtualInterfaceSupport;
                if (support != null)
                {
                    support.SetEvent = field.Length > 7 ? field[7] : string.Empty;
                    support.SetValue = field.Length > 8 ? field[8] : string.Empty;
                    // The event named by support.Event is hooked with an EventHandler, so that
                    // event's delegate type must accept one.
                    EventInfo eventInfo = type.GetEvent(support.Event);
                    eventInfo.AddEventHandler(control, new EventHandler(ControlEvent));
                }
                IMCDControlsPersistValueSupport persist = control as IMCDControlsPersistValueSupport;
                if (persist != null)
                {
                    // Only "1" in the tenth field, with whitespace trimmed, makes the control
                    // persistent; a missing field means not persistent.
                    persist.Persistent = field.Length > 9 && field[9].Trim() == "1";
                    // The handler is already attached when the value is restored, so the building
                    // flag keeps any resulting event from reaching the main form.
                    RestorePersistentValue(control, persist);
                }
                Controls.Add(control);
            }
            building = false;
        }

        private void ControlEvent(object sender, EventArgs e)
        {
            IMCDControlsVirtualInterfaceSupport control = (IMCDControlsVirtualInterfaceSupport)sender;
            if (building)
            {
                return;
            }
            // Stored before the calls, so the setup keeps the new value even if the main form
            // throws.
            StorePersistentValues();
            try
            {
                // The value is set before the event fires, so the event's handling already sees
                // the new value.
                if (!string.IsNullOrEmpty(control.SetValue))
                {
                    mainForm.VirtualSetValue(control.SetValue, control.StringValue, false, false);
                }
                if (!string.IsNullOrEmpty(control.SetEvent))
                {
                    mainForm.VirtualSetEvent(control.SetEvent, false, false);
                }
            }
            catch (Exception exception)
            {
                // Failures from the main form are logged, not rethrown, so one bad name does not
                // break the screen.
                Logger.Log(GetType().ToString(), LogLevel.Error, exception);
            }
        }

        private void RestorePersistentValue(Control control, IMCDControlsPersistValueSupport persist)
        {
            foreach (UserControlPersistValue value in userScreenOptions.UserControlPersistValues)
            {
                // Every stored entry with the control's name is applied in list order, so with
                // duplicate names the last one wins.
                if (persist.Persistent && value.Name == control.Name)
                {
                    PropertyInfo property = control.GetType().GetProperty(persist.PersistentProperty);
                    // Convert.ChangeType turns the stored text into the property's type, for
                    // example "True" into a bool, in the current culture, the same culture
                    // Convert.ToString used when storing.
                    property.SetValue(control, Convert.ChangeType(value.Value, property.PropertyType), null);
                }
            }
        }

        private void StorePersistentValues()
        {
            // The list is rebuilt from the current controls alone; entries for controls no longer
            // on the screen are dropped.
            userScreenOptions.UserControlPersistValues.Clear();
            foreach (Control control in Controls)
            {
                IMCDControlsPersistValueSupport persist = control as IMCDControlsPersistValueSupport;
                if (persist != null && persist.Persistent)
                {
                    object value = control.GetType().GetProperty(persist.PersistentProperty).GetValue(control, null);
                    userScreenOptions.UserControlPersistValues.Add(new UserControlPersistValue { Name = control.Name, Value = Convert.ToString(value) });
                }
            }
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace LORREVEX.Framework.Options
{
    /// <summary>
    /// Body of the options dialog: the tree of pages on the left, the selected page on the right,
    /// OK and Cancel at the bottom. It binds the pages' controls to the options by their Tags.
    /// </summary>
    public class OptionsBaseControl : UserControl
    {
        private IContainer components = null;
        private TreeView treeView;
        private Splitter splitter;
        private Panel pagePanel;
        private Panel buttonPanel;
        private Button okButton;
        private Button cancelButton;

        private readonly List<TagBinding> bindings = new List<TagBinding>();

        /// <summary>
        /// Set while option values are put into the controls, so the change events this raises
        /// are not written back.
        /// </summary>
        private bool pushing;

        #region Constructor
        /// <summary>An empty dialog body.</summary>
        public OptionsBaseControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Events and buttons
        /// <summary>
        /// Cancel was clicked (or Escape pressed when CancelButton is the form's cancel button).
        /// </summary>
        public event EventHandler CancelClick;

        /// <summary>
        /// OK was clicked. Pending edits of the bound controls are in the options by then.
        /// </summary>
        public event EventHandler OkClick;

        /// <summary>The Cancel button, for Form.CancelButton.</summary>
        public IButtonControl CancelButton
        {
            get { return cancelButton; }
        }

        /// <summary>The OK button, for Form.AcceptButton.</summary>
        public IButtonControl OkButton
        {
            get { return okButton; }
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            CommitBindings();
            OkClick?.Invoke(this, e);
        }

        private void CancelButtonClick(object sender, EventArgs e)
        {
            CancelClick?.Invoke(this, e);
        }
        #endregion

        #region Pages and tree
        /// <summary>
        /// Adds a page: it fills the page area, hidden until its node is selected. Its node is
        /// captioned with OptionsControl.Title (Text for other controls) and placed under the
        /// parent nodes named by OptionsControl.Nodes, which are created as needed. A node that
        /// already has the caption and no page takes the page. The first page added is selected.
        /// </summary>
        public void AddOptionsControl(ScrollableControl optionsControl)
        {
            OptionsControl page = optionsControl as OptionsControl;
            string title = page != null ? page.Title : optionsControl.Text;
            if (string.IsNullOrEmpty(title))
            {
                title = optionsControl.Name;
            }

            TreeNodeCollection parentNodes = treeView.Nodes;
            TreeNode parent = null;
            if (page != null)
            {
                foreach (string nodeText in page.Nodes)
                {
                    parent = FindNode(parentNodes, nodeText) ?? AddNode(parentNodes, nodeText);
                    parentNodes = parent.Nodes;
                }
            }

            TreeNode node = FindNode(parentNodes, title);
            if (node == null || node.Tag != null)
            {
                node = AddNode(parentNodes, title);
            }
            node.Tag = optionsControl;

            optionsControl.Visible = false;
            optionsControl.Dock = DockStyle.Fill;
            optionsControl.AutoScroll = true;
            pagePanel.Controls.Add(optionsControl);

            if (parent != null)
            {
                parent.Expand();
            }
            if (treeView.SelectedNode == null)
            {
                SelectNode(node);
            }
        }

        /// <summary>
        /// Adds a node at the top level of the tree. A node whose Tag is a control added to
        /// GetOptionsControls() shows that control when selected.
        /// </summary>
        public void AddTreeNode(TreeNode treeNode)
        {
            treeView.Nodes.Add(treeNode);
        }

        /// <summary>The controls of the page area: the pages added so far.</summary>
        public Control.ControlCollection GetOptionsControls()
        {
            return pagePanel.Controls;
        }

        /// <summary>
        /// The first top-level node of the tree (its siblings follow by NextNode), or null when no
        /// page was added.
        /// </summary>
        public TreeNode GetTree()
        {
            return treeView.Nodes.Count > 0 ? treeView.Nodes[0] : null;
        }

        /// <summary>Width of the tree on the left.</summary>
        public void SetTreeViewPanelWidth(int value)
        {
            treeView.Width = value;
        }

        /// <summary>
        /// Full path of the selected node, e.g. "Tools\Scope"; empty when nothing is selected.
        /// </summary>
        public string GetTreeViewLayout()
        {
            return treeView.SelectedNode != null ? treeView.SelectedNode.FullPath : string.Empty;
        }

        /// <summary>
        /// Selects the node with the given full path (as from GetTreeViewLayout), or the first node
        /// when there is none.
        /// </summary>
        public void SetTreeViewLayout(string layout)
        {
            TreeNode node = null;
            if (!string.IsNullOrEmpty(layout))
            {
                TreeNodeCollection nodes = treeView.Nodes;
                foreach (string nodeText in layout.Split(new[] { treeView.PathSeparator }, StringSplitOptions.None))
                {
                    node = nodes != null ? FindNode(nodes, nodeText) : null;
                    nodes = node != null ? node.Nodes : null;
                }
            }
            SelectNode(node ?? GetTree());
        }

        private static TreeNode FindNode(TreeNodeCollection nodes, string text)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Text == text)
                {
                    return node;
                }
            }
            return null;
        }

        private static TreeNode AddNode(TreeNodeCollection nodes, string text)
        {
            TreeNode node = new TreeNode(text);
            nodes.Add(node);
            return node;
        }

        private void SelectNode(TreeNode node)
        {
            if (node == null)
            {
                return;
            }
            treeView.SelectedNode = node;
            // AfterSelect is not raised when the node was already selected.
            ShowPage(node);
        }

        private void TreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            ShowPage(e.Node);
        }

        /// <summary>
        /// Shows the page of the node; a node without a page shows its first child's.
        /// </summary>
        private void ShowPage(TreeNode node)
        {
            Control page = node.Tag as Control;
            if (page == null && node.Nodes.Count > 0)
            {
                page = node.Nodes[0].Tag as Control;
            }
            if (page == null)
            {
                return;
            }
            foreach (Control control in pagePanel.Controls)
            {
                if (control != page)
                {
                    control.Visible = false;
                }
            }
            page.Visible = true;
        }
        #endregion

        #region Binding
        /// <summary>
        /// Binds every control of every page, at any depth, whose Tag is a string
        /// "ControlProperty:Path" to the property at Path in optionsData. Path is a dotted list of
        /// property names; a name ending in a number is an element of a list or array property
        /// ("ToolOptions0" is ToolOptions[0]); '%' stands for the page's InstanceNumber. The
        /// control is set from the option now and each change of the control is written to the
        /// option at once, converting decimal, int, enum and string; NumericUpDown values are
        /// clipped to the control's range. Tags whose path cannot be followed are ignored.
        /// Calling it again drops the earlier bindings.
        /// </summary>
        public void SetBinding(OptionsData optionsData)
        {
            ClearBindings();
            if (optionsData == null)
            {
                return;
            }
            foreach (Control page in pagePanel.Controls)
            {
                BindControls(page, optionsData, page is OptionsControl ? ((OptionsControl)page).InstanceNumber : 0);
            }
        }

        private void BindControls(Control parent, object root, int instanceNumber)
        {
            foreach (Control control in parent.Controls)
            {
                string tag = control.Tag as string;
                TagBinding binding = tag != null && tag.IndexOf(':') > 0 ? TagBinding.Create(control, tag, root, instanceNumber) : null;
                if (binding != null)
                {
                    bindings.Add(binding);
                    foreach (string eventName in binding.Events)
                    {
                        control.GetType().GetEvent(eventName).AddEventHandler(control, new EventHandler(BoundControlChanged));
                    }
                    Push(binding);
                }
                BindControls(control, root, control is OptionsControl ? ((OptionsControl)control).InstanceNumber : instanceNumber);
            }
        }

        private void ClearBindings()
        {
            foreach (TagBinding binding in bindings)
            {
                foreach (string eventName in binding.Events)
                {
                    binding.Control.GetType().GetEvent(eventName).RemoveEventHandler(binding.Control, new EventHandler(BoundControlChanged));
                }
            }
            bindings.Clear();
        }

        /// <summary>
        /// Ends pending edits: a NumericUpDown takes typed text only when validated, which reading
        /// its Value does (raising ValueChanged when the text changed it).
        /// </summary>
        private void CommitBindings()
        {
            foreach (TagBinding binding in bindings)
            {
                if (binding.Control is NumericUpDown)
                {
                    ((NumericUpDown)binding.Control).Value.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        private void BoundControlChanged(object sender, EventArgs e)
        {
            if (pushing)
            {
                return;
            }
            foreach (TagBinding binding in bindings.ToArray())
            {
                if (binding.Control == sender)
                {
                    Pull(binding);
                }
            }
        }

        /// <summary>
        /// Sets the control from the option. Change events it raises are not written back, but
        /// the page's own handlers run (e.g. the device type combo showing its fields).
        /// </summary>
        private void Push(TagBinding binding)
        {
            bool wasPushing = pushing;
            pushing = true;
            try
            {
                object value = binding.TargetProperty.GetValue(binding.Target, null);
                ComboBox comboBox = binding.Control as ComboBox;
                NumericUpDown numericUpDown = binding.Control as NumericUpDown;
                if (comboBox != null && binding.ControlProperty.Name == "SelectedItem")
                {
                    // Items are matched by text, so an enum option selects its name.
                    string text = Convert.ToString(value, CultureInfo.InvariantCulture);
                    for (int i = 0; i < comboBox.Items.Count; i++)
                    {
                        if (Convert.ToString(comboBox.Items[i], CultureInfo.InvariantCulture) == text)
                        {
                            comboBox.SelectedIndex = i;
                            break;
                        }
                    }
                }
                else if (numericUpDown != null && binding.ControlProperty.Name == "Value")
                {
                    decimal number = (decimal)ConvertValue(value, typeof(decimal));
                    numericUpDown.Value = Math.Min(numericUpDown.Maximum, Math.Max(numericUpDown.Minimum, number));
                }
                else
                {
                    binding.ControlProperty.SetValue(binding.Control, ConvertValue(value, binding.ControlProperty.PropertyType), null);
                }
            }
            catch (Exception exception)
            {
                System.Diagnostics.Debug.WriteLine("Options binding of " + binding.Control.Name + ": " + exception.Message);
            }
            finally
            {
                pushing = wasPushing;
            }
        }

        /// <summary>
        /// Writes the control's value to the option, then shows it in the other controls bound to
        /// the same option. A value that does not convert (text that is no number) is dropped.
        /// </summary>
        private void Pull(TagBinding binding)
        {
            try
            {
                object value = binding.ControlProperty.GetValue(binding.Control, null);
                value = value != null ? ConvertValue(value, binding.TargetProperty.PropertyType) : null;
                if (value == null || Equals(value, binding.TargetProperty.GetValue(binding.Target, null)))
                {
                    return;
                }
                binding.TargetProperty.SetValue(binding.Target, value, null);
            }
            catch (Exception exception)
            {
                System.Diagnostics.Debug.WriteLine("Options binding of " + binding.Control.Name + ": " + exception.Message);
                return;
            }
            foreach (TagBinding other in bindings)
            {
                if (other != binding && other.Target == binding.Target && other.TargetProperty.Name == binding.TargetProperty.Name)
                {
                    Push(other);
                }
            }
        }

        private static object ConvertValue(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, value);
            }
            return type == typeof(string) ? Convert.ToString(value, CultureInfo.InvariantCulture) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>One control property bound to one option property.</summary>
        private sealed class TagBinding
        {
            public Control Control;
            public PropertyInfo ControlProperty;
            public object Target;
            public PropertyInfo TargetProperty;
            public List<string> Events = new List<string>();

            /// <summary>
            /// The binding for a Tag, or null when the control or the path has no such property.
            /// </summary>
            public static TagBinding Create(Control control, string tag, object root, int instanceNumber)
            {
                int colon = tag.IndexOf(':');
                string[] names = tag.Substring(colon + 1).Trim().Replace("%", instanceNumber.ToString(CultureInfo.InvariantCulture)).Split('.');
                object target = root;
                for (int i = 0; i < names.Length - 1 && target != null; i++)
                {
                    target = GetMember(target, names[i]);
                }
                TagBinding binding = new TagBinding { Control = control, Target = target };
                binding.ControlProperty = FindProperty(control.GetType(), tag.Substring(0, colon).Trim());
                binding.TargetProperty = target != null ? FindProperty(target.GetType(), names[names.Length - 1]) : null;
                if (binding.ControlProperty == null || !binding.ControlProperty.CanWrite || binding.TargetProperty == null || !binding.TargetProperty.CanWrite)
                {
                    return null;
                }
                // Checked -> CheckedChanged, Value -> ValueChanged, Text -> TextChanged, Selected*
                // -> SelectedIndexChanged; a combo box's Text also follows its selection.
                string name = binding.ControlProperty.Name;
                binding.AddEvent(name.StartsWith("Selected", StringComparison.Ordinal) ? "SelectedIndexChanged" : name + "Changed");
                if (control is ComboBox && name == "Text")
                {
                    binding.AddEvent("SelectedIndexChanged");
                }
                return binding;
            }

            private void AddEvent(string name)
            {
                EventInfo eventInfo = Control.GetType().GetEvent(name);
                if (eventInfo != null && eventInfo.EventHandlerType == typeof(EventHandler))
                {
                    Events.Add(name);
                }
            }

            /// <summary>
            /// A property by name, the most derived one where a control hides an inherited one
            /// (the LORREVEX controls' Enabled).
            /// </summary>
            private static PropertyInfo FindProperty(Type type, string name)
            {
                for (; type != null; type = type.BaseType)
                {
                    PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    if (property != null && property.GetIndexParameters().Length == 0)
                    {
                        return property;
                    }
                }
                return null;
            }

            /// <summary>
            /// The value of a path segment: a property, or for "Name12" element 12 of the list
            /// property Name; null when there is none.
            /// </summary>
            private static object GetMember(object value, string name)
            {
                PropertyInfo property = FindProperty(value.GetType(), name);
                if (property != null)
                {
                    return property.GetValue(value, null);
                }
                Match match = Regex.Match(name, @"^(.+?)(\d+)$");
                property = match.Success ? FindProperty(value.GetType(), match.Groups[1].Value) : null;
                IList list = property != null ? property.GetValue(value, null) as IList : null;
                int index = list != null ? int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture) : -1;
                return index >= 0 && index < list.Count ? list[index] : null;
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ClearBindings();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            treeView = new TreeView();
            splitter = new Splitter();
            pagePanel = new Panel();
            buttonPanel = new Panel();
            okButton = new Button();
            cancelButton = new Button();
            buttonPanel.SuspendLayout();
            SuspendLayout();
            treeView.Dock = DockStyle.Left;
            treeView.HideSelection = false;
            treeView.Location = new Point(0, 0);
            treeView.Name = "treeView";
            treeView.Size = new Size(160, 402);
            treeView.TabIndex = 0;
            treeView.AfterSelect += TreeViewAfterSelect;
            splitter.Location = new Point(160, 0);
            splitter.Name = "splitter";
            splitter.Size = new Size(4, 402);
            splitter.TabIndex = 1;
            splitter.TabStop = false;
            pagePanel.Dock = DockStyle.Fill;
            pagePanel.Location = new Point(164, 0);
            pagePanel.Name = "pagePanel";
            pagePanel.Padding = new Padding(4);
            pagePanel.Size = new Size(460, 402);
            pagePanel.TabIndex = 2;
            okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            okButton.Location = new Point(456, 8);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 0;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += OkButtonClick;
            cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cancelButton.Location = new Point(540, 8);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 1;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += CancelButtonClick;
            buttonPanel.Controls.Add(okButton);
            buttonPanel.Controls.Add(cancelButton);
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Location = new Point(0, 402);
            buttonPanel.Name = "buttonPanel";
            buttonPanel.Size = new Size(624, 40);
            buttonPanel.TabIndex = 3;
            Controls.Add(pagePanel);
            Controls.Add(splitter);
            Controls.Add(treeView);
            Controls.Add(buttonPanel);
            Name = "OptionsBaseControl";
            Size = new Size(624, 442);
            buttonPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
    }
}

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LORREVEX.Framework.Options
{
    /// <summary>
    /// A page of the options dialog. Its controls are bound to the options through their Tag,
    /// "ControlProperty:Path.In.OptionsData", where '%' in the path stands for InstanceNumber
    /// (see OptionsBaseControl.SetBinding).
    /// </summary>
    public class OptionsControl : UserControl
    {
        /// <summary>
        /// Required designer variable; named apart from the "components" field of the pages.
        /// </summary>
        private IContainer optionsControlComponents = null;

        private string title = string.Empty;
        private string[] nodes = new string[0];

        #region Constructor
        /// <summary>
        /// A page with no title, at the top level of the tree, instance 0.
        /// </summary>
        public OptionsControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Caption of the page's node in the options tree.
        /// </summary>
        [Category("Options"), DefaultValue("")]
        public string Title
        {
            get { return title; }
            set { title = value ?? string.Empty; }
        }

        /// <summary>
        /// Captions of the parent nodes of the page's node, from the top, e.g. {"Tools"}; empty
        /// puts the page at the top level. Missing parent nodes are created.
        /// </summary>
        [Category("Options")]
        public string[] Nodes
        {
            get { return nodes; }
            set { nodes = value ?? new string[0]; }
        }

        /// <summary>
        /// Replaces '%' in the binding paths of the page's Tags, e.g. the index of a tool in
        /// ToolsOptions.ToolOptions.
        /// </summary>
        [Category("Options"), DefaultValue(0)]
        public int InstanceNumber { get; set; }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (optionsControlComponents != null))
            {
                optionsControlComponents.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            Name = "OptionsControl";
            Size = new Size(400, 300);
            ResumeLayout(false);
        }
        #endregion
    }
}

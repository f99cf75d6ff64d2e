/*
 * Hosts a set of option pages inside one OptionsBaseControl and edits an OptionsData object that
 * is read from, and written back to, a serialized setup string. After construction, callers run
 * SetupOptionsDialog or ShowOptionsDialog. That step deserializes the setup, adds one page per
 * tool entry, calls the InitializeDialog hook, binds the data, restores the saved tree layout,
 * size and position, and then pulls the window back inside the virtual screen. OK and Cancel both
 * record the current layout into OptionsData. Only OK runs the OnCommit hook, commits user
 * settings and reserializes into the setup string.
 */
using System.Windows.Forms;
using LORREVEX.Framework.Forms;
using LORREVEX.Framework.Options.Migration;
using System;
using LORREVEX.Options;
using System.Drawing;
using LORREVEX.Framework.Defs;
using LORREVEX.Framework.Others;
using LORREVEX;

namespace LORREVEX.Framework.Options
{
    public class OptionsDialog : LORREVEXForm
    {
        /// <summary>
        /// Not readonly because InitializeComponent creates it rather than a constructor
        /// initializer.
        /// </summary>
        private OptionsBaseControl optionsBaseControl;
        /// <summary>
        /// Assigned in each constructor, because the overload taking a MainForm builds it with a
        /// channel name derived from that form.
        /// </summary>
        private readonly RemotingOptionsControl remotingOptionsControl;
        private readonly GerneralOptionsControl gerneralOptionsControl = new GerneralOptionsControl();
        private readonly LoggerOptionsControl loggerOptionsControl = new LoggerOptionsControl();
        private readonly ScriptOptionsControl scriptOptionsControl = new ScriptOptionsControl();
        private readonly ReportOptionsControl reportOptionsControl = new ReportOptionsControl();
        private readonly VisualizationOptionsControl visualizationOptionsControl = new VisualizationOptionsControl();
        private readonly StatusLightOptionsControl statusLightOptionsControl = new StatusLightOptionsControl();
        private readonly UserSettingsOptionsControl userSettingsControl = new UserSettingsOptionsControl();
        private readonly LayoutConstructorOptionsControl layoutConstructorOptionsControl = new LayoutConstructorOptionsControl();
        private readonly ToolOptionsControlBase toolOptionsControlBase = new ToolOptionsControlBase();
        protected readonly MainForm MainForm;
        /// <summary>
        /// Stays null until LoadData runs, and both button handlers dereference it, so
        /// SetupOptionsDialog must run before the dialog can be closed through its buttons.
        /// </summary>
        private OptionsData optionsData;

        /// <summary>
        /// Read by LoadData. OK replaces it with the new serialization, while Cancel leaves it
        /// unchanged.
        /// </summary>
        private string setup = string.Empty;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            optionsBaseControl = new OptionsBaseControl();
            SuspendLayout();

            optionsBaseControl.Dock = DockStyle.Fill;
            optionsBaseControl.Location = new Point(0, 0);
            optionsBaseControl.Name = "optionsBaseControl";
            optionsBaseControl.Size = new Size(624, 442);
            optionsBaseControl.TabIndex = 0;
            optionsBaseControl.CancelClick += OptionsBaseControlCancelClick;
            optionsBaseControl.OkClick += OptionsBaseControlOkClick;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(624, 442);
            Controls.Add(optionsBaseControl);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "OptionsDialog";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Options";
            ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;

        #region Constructor
        public OptionsDialog()
        {
            //
            // Required for Windows Form Designer support
            //

            remotingOptionsControl = new RemotingOptionsControl();
            InitializeComponent();
            // Must follow InitializeComponent, since that is where optionsBaseControl is created.
            // This maps Esc and Enter to the base control's buttons.
            CancelButton = optionsBaseControl.CancelButton;
            AcceptButton = optionsBaseControl.OkButton;

            // The parameterless constructor adds every page unconditionally and leaves MainForm
            // null.
            optionsBaseControl.AddOptionsControl(gerneralOptionsControl);
            optionsBaseControl.AddOptionsControl(loggerOptionsControl);
            optionsBaseControl.AddOptionsControl(scriptOptionsControl);
            optionsBaseControl.AddOptionsControl(visualizationOptionsControl);
            optionsBaseControl.AddOptionsControl(statusLightOptionsControl);
            optionsBaseControl.AddOptionsControl(reportOptionsControl);
            optionsBaseControl.AddOptionsControl(remotingOptionsControl);
            optionsBaseControl.AddOptionsControl(userSettingsControl);
            optionsBaseControl.AddOptionsControl(layoutConstructorOptionsControl);
            optionsBaseControl.AddOptionsControl(toolOptionsControlBase);

        }
        public OptionsDialog(MainForm mainForm, string setup)
        {
            var programInstance = mainForm.Program.Instance;
            // For example, "Tester" with instance "2" gives "LORREVEX.Tester.2", and no instance
            // gives "LORREVEX.Tester".
            var assemblyName = string.IsNullOrEmpty(programInstance) ? mainForm.AssemblyTitle : mainForm.AssemblyTitle + "." + mainForm.Program.Instance;
            string defaultChannel = string.Format("LORREVEX.{0}", assemblyName);
            // Created before InitializeComponent because the readonly field can only be assigned
            // inside the constructor.
            remotingOptionsControl = new RemotingOptionsControl(defaultChannel);
            this.setup = setup;
            MainForm = mainForm;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            CancelButton = optionsBaseControl.CancelButton;
            AcceptButton = optionsBaseControl.OkButton;

            optionsBaseControl.AddOptionsControl(gerneralOptionsControl);
            optionsBaseControl.AddOptionsControl(loggerOptionsControl);
            optionsBaseControl.AddOptionsControl(scriptOptionsControl);
            optionsBaseControl.AddOptionsControl(visualizationOptionsControl);
            optionsBaseControl.AddOptionsControl(statusLightOptionsControl);
            // The report page is added only when the main form has report data, and the layout
            // constructor page only when it supports the logic designer.
            if (mainForm.HasReportData) 
            optionsBaseControl.AddOptionsControl(reportOptionsControl);
            optionsBaseControl.AddOptionsControl(remotingOptionsControl);
            optionsBaseControl.AddOptionsControl(userSettingsControl);
            if (mainForm.SupportLogicDesigner)
                optionsBaseControl.AddOptionsControl(layoutConstructorOptionsControl);
            optionsBaseControl.AddOptionsControl(toolOptionsControlBase);

        }

        #endregion

        #region Options
        public OptionsData OptionsData
        {
            get { return optionsData; }
            protected set { optionsData = value; }
        }

        public string Setup
        {
            get { return setup; }
        }

        #endregion

        #region Option Dialogues
        /// <summary>
        /// The layout is saved into the in-memory OptionsData, but setup is not reassigned, so the
        /// Setup string still holds the original data.
        /// </summary>
        private void OptionsBaseControlCancelClick(object sender, EventArgs e)
        {
            OptionsData.OptionsDialogLayout.TreeViewLayout = optionsBaseControl.GetTreeViewLayout();
            OptionsData.OptionsDialogLayout.Size = Size;
            OptionsData.OptionsDialogLayout.Location = Location;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Serialization runs last so the string includes whatever OnCommit and CommitLastChanges
        /// change.
        /// </summary>
        private void OptionsBaseControlOkClick(object sender, EventArgs e)
        {
            OptionsData.OptionsDialogLayout.TreeViewLayout = optionsBaseControl.GetTreeViewLayout();
            OptionsData.OptionsDialogLayout.Size = Size;
            OptionsData.OptionsDialogLayout.Location = Location;
            DialogResult = DialogResult.OK;
            OnCommit();
            userSettingsControl.GetUserSettingsControl().CommitLastChanges();
            setup = OptionsData.SaveToString();
            Close();
        }

        /// <summary>
        /// Hook for derived dialogs, called on OK after DialogResult is set and before user
        /// settings are committed and serialized.
        /// </summary>
        protected virtual void OnCommit()
        {

        }

        /// <summary>
        /// The result of LoadFromString is cast to OptionsData, so optionsType must deserialize to
        /// OptionsData or a subclass, or the cast throws InvalidCastException.
        /// </summary>
        protected void LoadData(Type optionsType)
        {
            OptionsData = (OptionsData)OptionsBase.LoadFromString(Setup, optionsType);
        }

        /// <summary>
        /// Requires OptionsData to be loaded first, because both lines dereference it.
        /// </summary>
        protected void SetBinding()
        {
            optionsBaseControl.SetBinding(OptionsData);
            userSettingsControl.GetUserSettingsControl().SetupList = OptionsData.UserSettings;
        }

        /// <summary>
        /// Shows the dialog modally and returns OK or Cancel as set by the button handlers.
        /// </summary>
        public DialogResult ShowOptionsDialog(Type optionsType)
        {
            SetupOptionsDialog(optionsType);
            return ShowDialog();
        }

        public void SetupOptionsDialog(Type optionsType)
        {
            LoadData(optionsType);

            // Adds one page per tool entry, after the fixed pages. Each page gets its list index
            // as InstanceNumber and the tool name as its title.
            for (int i = 0; i < OptionsData.ToolsOptions.Count; i++)
            {
                var toolOptionsControl = new LORREVEX.Options.ToolOptionsControl(OptionsData.ToolsOptions.ToolOptions[i])
                {
                    InstanceNumber = i,
                    Title = OptionsData.ToolsOptions.ToolOptions[i].ToolName
                };
                optionsBaseControl.AddOptionsControl(toolOptionsControl);
            }

            // Runs before SetBinding, so pages a subclass adds in this hook are already in the
            // base control when SetBinding passes OptionsData to it.
            InitializeDialog();
            SetBinding();


            optionsBaseControl.SetTreeViewLayout(OptionsData.OptionsDialogLayout.TreeViewLayout);

            // An empty size means none was saved, so the designer size of 624x442 is kept.
            if (!OptionsData.OptionsDialogLayout.Size.IsEmpty)
            {
                Size = OptionsData.OptionsDialogLayout.Size;
            }
            // A saved location of (0,0) counts as empty, so the dialog stays centered on its
            // parent.
            if (!OptionsData.OptionsDialogLayout.Location.IsEmpty)
            {
                // Manual is required; otherwise CenterParent would override the assigned Location
                // when the form is shown.
                StartPosition = FormStartPosition.Manual;
                Location = OptionsData.OptionsDialogLayout.Location;
            }
            AdjustBounds(this);
        }

        /// <summary>
        /// Only the top-left corner is tested. For example, on a virtual screen at (0,0) sized
        /// 1920x1080, a location of (2500,100) exceeds 1920 and is reset to (50,50). A form at
        /// (1800,100) is left where it is even though most of it lies off screen.
        /// </summary>
        private static void AdjustBounds(Form form)
        {
            var virtualScreenBounds = SystemInformation.VirtualScreen;
            if (form.Location.X > virtualScreenBounds.X + virtualScreenBounds.Width ||
               form.Location.Y > virtualScreenBounds.Y + virtualScreenBounds.Height)
            {
                form.Location = new Point(50, 50);
            }

            // This resets corners above or left of the virtual screen origin, which can be
            // negative when a monitor sits left of or above the primary one.
            if (form.Location.X < virtualScreenBounds.X || form.Location.Y < virtualScreenBounds.Y)
            {
                form.Location = new Point(50, 50);
            }

            //boyut
            if (form.Size.Width > virtualScreenBounds.Width)
            {
                form.Size = new Size(virtualScreenBounds.Width, form.Size.Height);
            }

            if (form.Size.Height > virtualScreenBounds.Height)
            {
                form.Size = new Size(form.Size.Width, virtualScreenBounds.Height);
            }
        }

        /// <summary>
        /// Hook for derived dialogs, called once per setup after the tool pages are added and
        /// before binding.
        /// </summary>
        public virtual void InitializeDialog()
        {

        }

        /// <summary>
        /// Hides the page before handing it to the base control, unlike the direct
        /// AddOptionsControl calls made in the constructors.
        /// </summary>
        protected void AddOptionsControl(ScrollableControl optionsControl)
        {
            optionsControl.Visible = false;
            optionsBaseControl.AddOptionsControl(optionsControl);
        }

        public void AddTreeNode(TreeNode treeNode)
        {
            optionsBaseControl.AddTreeNode(treeNode);
        }

        public Control.ControlCollection GetOptionBaseControl()
        {
            return optionsBaseControl.GetOptionsControls();
        }

        public TreeNode GetTree()
        {
            return optionsBaseControl.GetTree();
        }

        public void SetTreeViewPanelWidth(int value)
        {
            optionsBaseControl.SetTreeViewPanelWidth(value);
        }
        #endregion
    }
}
